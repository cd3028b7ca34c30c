/*
 * Runs the character progression screen and, above it, a modal for a single facet's twists. Toggle
 * builds the screen, watches the four base stats for changes, fills the level slots and facet
 * offers, and makes the back input close the screen. Viewing an offered facet opens the twist
 * modal and sends the back input there instead. Choosing a twist applies its effects, spends a
 * level, closes the modal and rebuilds the lists. Screen subscriptions live until Close; modal
 * subscriptions live until the modal closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The character progression screen: the four base stats, kept up to date while it is open, a slot for
    /// each level with the facets chosen so far, and, while the captain has a level not yet spent, the facets
    /// on offer. Viewing a facet shows its twists; choosing one applies its effects and spends the level. The
    /// game is paused and the footer's panels are held off while it shows.
    /// </summary>
    public class CharacterProgressionController : Controller, ICharacterProgressionController
    {
        private readonly IPresenterFactory<ICharacterProgressionPresenter> _progressionFactory;
        private readonly ICharacterService _characterService;
        private readonly ICharacterObservable _characterObservable;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IStoryletService _storyletService;
        private readonly IStoryFormatter _storyFormatter;
        private readonly IWellKnownSpriteProvider _spriteProvider;
        private readonly IConfiguration _configuration;
        private readonly IPresenterFactory<ICharacterFacetsPresenter> _facetSlotFactory;
        private readonly IPresenterFactory<IAvailableFacetPresenter> _availableFacetFactory;
        private readonly IPresenterFactory<IFacetChoicePresenter> _facetChoiceFactory;
        private readonly IPresenterFactory<IFacetTwistPresenter> _facetTwistFactory;
        private readonly IPresenterFactory<IFacetQualityEffectPresenter> _facetEffectFactory;
        /// <summary>
        /// Stat observers and every offered facet's ViewFacet subscription. Only Close clears it,
        /// so subscriptions from earlier rebuilds stay here until the screen closes.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        /// <summary>
        /// The modal's close button and each twist's ChooseFacet subscription. It is cleared
        /// whenever the modal closes, so a reopened modal carries no handlers for an earlier facet.
        /// </summary>
        private readonly CompositeDisposable _choiceDisposables = new CompositeDisposable();
        /// <summary>
        /// Set exactly while the screen is open. Toggle and Close use it as the open flag, and
        /// UpdateStats and CloseFacetChoice check it before touching the screen.
        /// </summary>
        private ICharacterProgressionPresenter _presenter;
        /// <summary>
        /// The twist modal, or null when no facet is being viewed.
        /// </summary>
        private IFacetChoicePresenter _choice;
        private IFooterController _footer;

        public CharacterProgressionController(IPresenterFactory<ICharacterProgressionPresenter> progressionFactory,
            ICharacterService characterService, ICharacterObservable characterObservable,
            IWellKnownQualityProvider wellKnownQualityProvider, IGameState gameState,
            IRuntimeInputHandler runtimeInputHandler, IStoryletService storyletService, IStoryFormatter storyFormatter,
            IWellKnownSpriteProvider spriteProvider, IConfiguration configuration,
            IPresenterFactory<ICharacterFacetsPresenter> facetSlotFactory,
            IPresenterFactory<IAvailableFacetPresenter> availableFacetFactory,
            IPresenterFactory<IFacetChoicePresenter> facetChoiceFactory,
            IPresenterFactory<IFacetTwistPresenter> facetTwistFactory,
            IPresenterFactory<IFacetQualityEffectPresenter> facetEffectFactory)
        {
            _storyletService = storyletService;
            _storyFormatter = storyFormatter;
            _spriteProvider = spriteProvider;
            _configuration = configuration;
            _facetSlotFactory = facetSlotFactory;
            _availableFacetFactory = availableFacetFactory;
            _facetChoiceFactory = facetChoiceFactory;
            _facetTwistFactory = facetTwistFactory;
            _facetEffectFactory = facetEffectFactory;
            _progressionFactory = progressionFactory;
            _characterService = characterService;
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _runtimeInputHandler = runtimeInputHandler;
        }

        /// <summary>
        /// The event whose branches are the facets a captain may choose; each facet's event holds its twists.
        /// </summary>
        public const int FacetEventId = 30100;

        /// <summary>
        /// The footer is stored before the open check, so a call that only closes the screen still
        /// replaces it.
        /// </summary>
        public void Toggle(IFooterController footer)
        {
            _footer = footer;
            if (_presenter != null)
            {
                Close();
                return;
            }
            // The screen goes under Director.Modal. DisplayFacets and UpdateStats both read this
            // field, so it must be set before either runs.
            _presenter = _progressionFactory.Create(Director.Modal, string.Empty);
            _presenter.Init(_wellKnownQualityProvider, Stat(_wellKnownQualityProvider.Iron()),
                Stat(_wellKnownQualityProvider.Mirrors()), Stat(_wellKnownQualityProvider.Veils()),
                Stat(_wellKnownQualityProvider.Hearts()));
            // Each stat gets its own observer, but any change re-reads all four through
            // UpdateStats.
            foreach (var stat in new[] { _wellKnownQualityProvider.Iron(), _wellKnownQualityProvider.Mirrors(),
                         _wellKnownQualityProvider.Veils(), _wellKnownQualityProvider.Hearts() })
            {
                _disposables.Add(_characterObservable.ObserveQualityChange(stat, x => UpdateStats()));
            }
            DisplayFacets();
            _gameState.InCharacterProgression.Value = true;
            // SetValueAndForceNotify notifies subscribers even when the game is already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _runtimeInputHandler.SetBackAction(Close);
        }

        /// <summary>
        /// The branches the current character may take: those whose quality requirements it meets.
        /// </summary>
        public IEnumerable<Branch> ReturnValidBranches(IEnumerable<Branch> eventBranches)
        {
            var character = _characterService.CurrentCharacter;
            // ToList filters once, against the character read at this call, rather than each time
            // the result is enumerated.
            return eventBranches.Where(x => x.OpenFor(character)).ToList();
        }

        /// <summary>
        /// One slot per level up to the highest: the facets chosen fill the first, the levels reached and not
        /// yet spent are open, the rest are locked. The facets on offer are shown only while a level is unspent.
        /// </summary>
        private void DisplayFacets()
        {
            // DisplayFacets runs again after every choice, so both containers are emptied first.
            // The children are collected into a list before the presenter destroys them.
            _presenter.DestroyFacetObjects(_presenter.ChosenFacetsContent.Cast<Transform>()
                .Concat(_presenter.AvailableFacetContent.Cast<Transform>()).Select(x => x.gameObject).ToList());
            var character = _characterService.CurrentCharacter;
            var level = Stat(_wellKnownQualityProvider.Level());
            var chosen = _characterService.GetCharacterFacets();
            // Example: MaxPlayerLevel 5, level 3, two facets chosen. Slots 1 and 2 show those
            // facets, slot 3 is open because 3 <= 3, and slots 4 and 5 are locked.
            for (var i = 1; i <= _configuration.MaxPlayerLevel; i++)
            {
                var slot = _facetSlotFactory.Create(_presenter.ChosenFacetsContent, string.Empty);
                if (i <= chosen.Count)
                {
                    // Slots count from 1 and the chosen list from 0, hence i - 1.
                    slot.Init(chosen[i - 1]);
                }
                else
                {
                    slot.Init(i, i <= level);
                }
            }

            var available = new List<IAvailableFacetPresenter>();
            var facets = _storyletService.GetEventById(FacetEventId);
            // Facets are offered only while LevelSpend is below Level: level 3 with 2 spent shows
            // offers, level 3 with 3 spent shows none. A missing event also shows none, and
            // StorePresenters then gets an empty list.
            if (facets != null && Stat(_wellKnownQualityProvider.LevelSpend()) < level)
            {
                foreach (var branch in ReturnValidBranches(facets.ChildBranches))
                {
                    // This is the branch captured by the ViewFacet subscription below.
                    var facet = branch;
                    // Up to three distinct base-stat names from the facet's twists.
                    // ElementAtOrDefault gives null for missing positions, so a facet touching one
                    // stat passes null as the second and third icons.
                    var icons = HighwayEffects(facet.DefaultEvent.ChildBranches).Select(x => x.AssociatedQuality.Name).Distinct().ToList();
                    var presenter = _availableFacetFactory.Create(_presenter.AvailableFacetContent, string.Empty);
                    presenter.Init(new BranchPresentation(facet, character, _storyFormatter), icons.ElementAtOrDefault(0),
                        icons.ElementAtOrDefault(1), icons.ElementAtOrDefault(2), _spriteProvider);
                    _disposables.Add(presenter.ViewFacet.Subscribe(x => ViewFacet(facet)));
                    available.Add(presenter);
                }
            }
            _presenter.StorePresenters(available);
        }

        /// <summary>
        /// The effects the twists have on the four base stats.
        /// </summary>
        private static IEnumerable<global::Priderel.Core.QAssoc.BaseClasses.BaseQEffect> HighwayEffects(IEnumerable<Branch> twists)
        {
            // Twists with no default event are skipped, and effects with no quality or outside
            // BasicAbility are dropped. Duplicates remain, which is why the caller applies
            // Distinct.
            return twists.Where(x => x.DefaultEvent != null)
                .SelectMany(x => x.DefaultEvent.QualitiesAffected)
                .Where(x => x.AssociatedQuality != null && x.AssociatedQuality.Category == Category.BasicAbility);
        }

        private void ViewFacet(Branch facet)
        {
            // Any open modal and its subscriptions go first, so only one twist modal exists at a
            // time.
            CloseFacetChoice();
            var character = _characterService.CurrentCharacter;
            _choice = _facetChoiceFactory.Create(Director.Modal, string.Empty);
            _choice.Initialize(new BranchPresentation(facet, character, _storyFormatter),
                new EventPresentation(facet.DefaultEvent, character, _storyFormatter));
            _choiceDisposables.Add(_choice.OnCloseClick.Subscribe(x => CloseFacetChoice()));
            // Holds the last twist presenter built. StorePanel gets null when no twist is valid
            // for the character.
            IFacetTwistPresenter last = null;
            foreach (var branch in ReturnValidBranches(facet.DefaultEvent.ChildBranches))
            {
                var twist = branch;
                var twistPresenter = _facetTwistFactory.Create(_choice.BranchesContainer, string.Empty);
                twistPresenter.Initialize(new BranchPresentation(twist, character, _storyFormatter));
                foreach (var effect in HighwayEffects(new[] { twist }))
                {
                    var quality = effect.AssociatedQuality;
                    // The amount shown is the exact target when SetToExactly has a value,
                    // otherwise the change in level; the flag tells the presenter which. Example:
                    // SetToExactly 4 shows 4, flagged; no SetToExactly with Level 2 shows 2,
                    // unflagged.
                    _facetEffectFactory.Create(twistPresenter.HighwayEffectsContainer, string.Empty)
                        .Init(quality.Image, quality.Name, quality.Description, effect.SetToExactly ?? effect.Level, effect.SetToExactly.HasValue);
                }
                _choiceDisposables.Add(twistPresenter.ChooseFacet.Subscribe(x => ChooseFacet(facet, twist)));
                last = twistPresenter;
            }
            _choice.StorePanel(last);
            // The back input now closes only the modal. CloseFacetChoice hands it back to Close.
            _runtimeInputHandler.SetBackAction(CloseFacetChoice);
        }

        /// <summary>
        /// The facet and twist take effect as in the captain's making, and the level is spent.
        /// </summary>
        private void ChooseFacet(Branch facet, Branch twist)
        {
            // Effects are applied by the facet event's id, the facet's id and the twist's id.
            _storyletService.ApplyFacetQEffects(FacetEventId, facet.Id, twist.Id);
            // This one-point rise in LevelSpend is what makes the rebuild below drop the offers
            // once spent levels catch up with the level.
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.LevelSpend(), 1);
            CloseFacetChoice();
            DisplayFacets();
        }

        private void CloseFacetChoice()
        {
            // CompositeDisposable.Clear disposes every held subscription and leaves the container
            // usable for the next modal.
            _choiceDisposables.Clear();
            if (_choice != null)
            {
                _choice.Destroy();
                _choice = null;
            }
            // Close calls this method before it nulls _presenter, so the back action is reset here
            // and then cleared by Close.
            if (_presenter != null)
            {
                _runtimeInputHandler.SetBackAction(Close);
            }
        }

        private void UpdateStats()
        {
            if (_presenter != null)
            {
                _presenter.UpdateBaseStats(Stat(_wellKnownQualityProvider.Iron()), Stat(_wellKnownQualityProvider.Mirrors()),
                    Stat(_wellKnownQualityProvider.Veils()), Stat(_wellKnownQualityProvider.Hearts()));
            }
        }

        /// <summary>
        /// Stats, level and level spend are all read as effective levels of the current character.
        /// </summary>
        private int Stat(Quality quality)
        {
            return _characterService.CurrentCharacter.GetEffectiveQualityLevel(quality);
        }

        private void Close()
        {
            // A call with nothing open does nothing, so a repeated back input is harmless.
            if (_presenter == null)
            {
                return;
            }
            // Clearing first stops stat changes from reaching UpdateStats during teardown.
            _disposables.Clear();
            CloseFacetChoice();
            _presenter.Destroy();
            _presenter = null;
            _gameState.InCharacterProgression.Value = false;
            // The game resumes only if no other panel is open under Director; otherwise it stays
            // paused.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
            _runtimeInputHandler.ClearBackAction();
        }
    }
}

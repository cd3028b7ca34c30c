/*
 * Builds and maintains the officer HUD for the current character. DisplayHud creates a presenter,
 * fills it with the avatar and name, and wires both progression buttons to toggle the character
 * progression view. It then subscribes to character and game-state streams that refresh the
 * officer slots, the experience bar, the level-up glow and the panel's visibility. Every
 * subscription goes into one shared list, so a later DisplayHud call or a return to the title
 * screen disposes them together. The public AssignNewOfficer and ClearOfficer methods use the
 * presenter, so DisplayHud must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class OfficerHudController : Controller, IOfficerHudController
    {
        private readonly IPresenterFactory<IOfficerHudPresenter> _officerHudPresenterFactory;
        private readonly ICharacterProgressionController _charProgController;
        private readonly ICharacterProgressionService _characterProgressionService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterRepository _characterRepository;
        private readonly ICharacterService _characterService;
        private readonly ICharacterObservable _charOb;
        private readonly IGameState _gameState;

        /// <summary>
        /// Null until the first DisplayHud call; holds every subscription, including the button
        /// bindings made in SetupTriggerBind.
        /// </summary>
        private List<IDisposable> _disposables;
        /// <summary>
        /// Replaced with a new presenter on each DisplayHud call and shared by all the handlers
        /// below.
        /// </summary>
        private IOfficerHudPresenter _presenter;

        public OfficerHudController(IPresenterFactory<IOfficerHudPresenter> officerHudPresenterFactory,
            ICharacterProgressionController charProgController, ICharacterProgressionService characterProgressionService, IWellKnownQualityProvider wellKnownQualityProvider,
            ICharacterRepository characterRepository, ICharacterService characterService, ICharacterObservable charOb, IGameState gameState)
        {
            _officerHudPresenterFactory = officerHudPresenterFactory;
            _charProgController = charProgController;
            _characterProgressionService = characterProgressionService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterRepository = characterRepository;
            _characterService = characterService;
            _charOb = charOb;
            _gameState = gameState;
        }

        public void DisplayHud(IFooterController footer)
        {
            // Drops the previous call's subscriptions so repeated calls do not stack duplicate
            // handlers on the same streams.
            if (_disposables != null && _disposables.Count > 0)
            {
                DisposeOfObservables();
            }

            // Must exist before SetupTriggerBind and the stream bindings below add to it; on the
            // first call the field is still null.
            _disposables = new List<IDisposable>();

            // UI Setup
            _presenter = _officerHudPresenterFactory.Create(Director.HUD, string.Empty);
            _presenter.Init(_characterRepository.ReturnAvatarImage(_characterService.CurrentCharacter.LineageFolderName),
                _characterService.CurrentCharacter.Name);

            // The arrow and the avatar buttons do the same thing, toggling progression with the
            // footer captured from this call.
            _presenter.CharProgArrowButton.SetOnClick(() =>
            {
                _charProgController.Toggle(footer);
            });

            SetupTriggerBind(_presenter.CharProgArrowButton);

            _presenter.CharProgAvatarButton.SetOnClick(() =>
            {
                _charProgController.Toggle(footer);
            });

            SetupTriggerBind(_presenter.CharProgAvatarButton);

           
            // One equip and one unequip subscription per officer slot, filtered to that slot. Any
            // match re-renders every slot, not only the one that changed.
            foreach (var officer in _wellKnownQualityProvider.Officers())
            {
                _disposables.Add(_charOb.WhenEquipThing.Where(x => x.AssignToSlot == officer).Subscribe(x => { AssignOfficers(); }));
                _disposables.Add(_charOb.WhenUnequipThing.Where(x => x.AssignToSlot == officer).Subscribe(x => { AssignOfficers(); }));
            }
            // setup officers
            AssignOfficers();

            // ExpBar
            _characterProgressionService.InitCharacterProgressionService();
            // Fills the bar right away instead of waiting for the first experience-change event.
            _presenter.CurrentExpChanged(_characterProgressionService.ProgressThroughCurrLevel(), _characterProgressionService.ExpRequiredForNextLevel());
            _disposables.Add(_charOb.WhenCurrentExpChange.Subscribe(x => { _presenter.CurrentExpChanged(_characterProgressionService.ProgressThroughCurrLevel(), _characterProgressionService.ExpRequiredForNextLevel()); }));

            // Levelup Arrow
            _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.Level(), x => { ShouldLevelSpendGlow(); }));
            // A change to either Level or LevelSpend can alter the gap, so both re-run the glow
            // check; the direct call below sets its starting state.
            _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.LevelSpend(), x => { ShouldLevelSpendGlow(); }));
            ShouldLevelSpendGlow();

            // Bind Observables

            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => { ClearOutOfficerHudPresenter(); }));

            // The pause flag is split into two filtered streams: true hides the officer panel and
            // false shows it again.
            _disposables.Add(_gameState.GamePaused.Where(x => x).Subscribe(y => { HideOfficerPanel(); }));
            _disposables.Add(_gameState.GamePaused.Where(x => !x).Subscribe(y => { ShowOfficerPanel(); }));
        }

        private void ShouldLevelSpendGlow()
        {
            // Glows while spent levels trail the actual level. With Level 5 and LevelSpend 3, the
            // difference is 2 and it glows; with both at 3, the difference is 0 and it does not.
            var currLevelSpend = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend());
            var levelDifference = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()) - currLevelSpend;
            var shouldGlow = currLevelSpend < _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());

            _presenter.LevelUpArrowShouldGlow(shouldGlow, levelDifference, _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()));
        }

        private void AssignOfficers()
        {
            foreach (var slot in _wellKnownQualityProvider.Officers())
            {
                var possessionList = _characterService.GetPossessionsForSlot(slot);
                // Clears the slot when nothing in it is Equipped. An empty possession list also
                // satisfies All, so a slot with no possessions is cleared.
                if (possessionList.All(x => x.EquipmentStatus == global::Priderel.Presentation.Enums.EquipmentStatus.Unusable || x.EquipmentStatus == global::Priderel.Presentation.Enums.EquipmentStatus.Equippable))
                {
                    ClearOfficer(slot.Name);
                }
                // Each Equipped possession is sent to the presenter in list order, keyed by the
                // slot's name.
                foreach (var officer in possessionList)
                {
                    if (officer.EquipmentStatus == global::Priderel.Presentation.Enums.EquipmentStatus.Equipped)
                    {
                        AssignNewOfficer(ImageHelper.GetIcon(officer.ImageName, IconSize.Normal), slot.Name, officer.UsableStoryId);
                    }
                }
            }
        }

        public void AssignNewOfficer(UnityEngine.Sprite image, string slotCategoryCategory, int storyletId)
        {
            _presenter.AssignOfficer(image, slotCategoryCategory, storyletId);
        }

        public void ClearOfficer(string slotCategoryCategory)
        {
            _presenter.ClearOfficer(slotCategoryCategory);
        }

        /// <summary>
        /// Keeps the button's interactable state the inverse of CannotChangeStorylet, so storylet
        /// changes cannot be started through it while that flag is true.
        /// </summary>
        private void SetupTriggerBind(UnityEngine.UI.Button button)
        {
            _disposables.Add(_gameState.CannotChangeStorylet
                .Where(x => x)
                .Subscribe(y =>
                {
                    button.interactable = false;
                }));

            _disposables.Add(_gameState.CannotChangeStorylet
                .Where(x => !x)
                .Subscribe(y =>
                {
                    button.interactable = true;
                }));
        }


        private void HideOfficerPanel()
        {
            // The flag passed to OfficerToggle is true when hiding and false when showing.
            _presenter.OfficerToggle(_presenter, true);
        }

        private void ShowOfficerPanel()
        {
            _presenter.OfficerToggle(_presenter, false);
        }

        /// <summary>
        /// Also runs when the game returns to the title screen; it disposes the subscriptions
        /// before the presenter, so no handler is left pointing at it.
        /// </summary>
        public void ClearOutOfficerHudPresenter()
        {
            if (_disposables != null && _disposables.Count > 0)
            {
                DisposeOfObservables();
            }

            if (_presenter != null)
            {
                _presenter.Dispose();
            }
        }

        private void DisposeOfObservables()
        {
            foreach (var d in _disposables)
            {
                d.Dispose();
            }
            // Swaps in a new list rather than clearing the old one, so later additions always go
            // to a fresh collection.
            _disposables = new List<IDisposable>();
        }
    }
}

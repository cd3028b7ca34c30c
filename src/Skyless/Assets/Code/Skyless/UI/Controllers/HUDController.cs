/*
 * Builds the survival panel and the heat gauge under the HUD root and keeps them in step with the
 * current character. DisplayHUD clears any earlier HUD, creates both presenters, draws once and
 * subscribes to quality, heat, docking and per-frame updates. All of these subscriptions go into
 * one CompositeDisposable, so Clear drops them together with the presenters, on demand or on a
 * return to the title screen. Refresh redraws the whole survival panel from effective quality
 * levels and the docked flag, RefreshHold redraws only the hold figures, and FollowGauges polls
 * the fuel and supply percentages and the overheat state every frame.
 */
using System;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// The survival HUD (fuel, supplies, condition, terror, hull, crew, hold) and the heat gauge. The values
    /// follow the character's qualities, and the gauge the character's heat out of the configured maximum; the
    /// fuel and supply gauges and the overheat state are followed each frame. The hold is the occupied hold over the maximum hold (the equipped locomotive's enhancement
    /// included), drawn again on any change of the character's qualities or equipment.
    /// </summary>
    public class HUDController : Controller, IHUDController
    {
        private readonly IPresenterFactory<ISurvivalHudPresenter> _survivalFactory;
        private readonly IPresenterFactory<IHeatPresenter> _heatFactory;
        private readonly ICharacterService _characterService;
        private readonly ICharacterObservable _characterObservable;
        private readonly ICharacterUpdateHandler _characterUpdateHandler;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly IConfiguration _config;
        /// <summary>
        /// Clear on a CompositeDisposable disposes its contents but keeps it usable, so the next
        /// DisplayHUD can add to it again.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private ISurvivalHudPresenter _survivalPresenter;
        private IHeatPresenter _heatPresenter;
        /// <summary>
        /// The overheat state last passed to the gauge, so Overheated and Cooled run only when the
        /// state flips.
        /// </summary>
        private bool _overheated;

        public HUDController(IPresenterFactory<ISurvivalHudPresenter> survivalFactory,
            IPresenterFactory<IHeatPresenter> heatFactory, ICharacterService characterService,
            ICharacterObservable characterObservable, ICharacterUpdateHandler characterUpdateHandler,
            IWellKnownQualityProvider wellKnownQualityProvider, IGameState gameState, IConfiguration config)
        {
            _survivalFactory = survivalFactory;
            _heatFactory = heatFactory;
            _characterService = characterService;
            _characterObservable = characterObservable;
            _characterUpdateHandler = characterUpdateHandler;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _config = config;
        }

        public void DisplayHUD()
        {
            // Clearing first stops a repeated DisplayHUD from leaving two sets of presenters and
            // doubled subscriptions behind.
            Clear();
            _survivalPresenter = _survivalFactory.Create(Director.HUD, string.Empty);
            _heatPresenter = _heatFactory.Create(Director.HUD, string.Empty);
            _heatPresenter.Init();
            _heatPresenter.MaxHeat = _config.MaxHeat;
            // Without a character the gauge starts at zero; WhenHeatChange sets it later.
            _heatPresenter.Heat = _characterService.CurrentCharacter == null ? 0 : _characterService.CurrentCharacter.Heat;
            // Resetting to false means a player already overheated gets Overheated on the fresh
            // gauge at the first frame.
            _overheated = false;
            Refresh();

            var watched = new[]
            {
                _wellKnownQualityProvider.Fuel(), _wellKnownQualityProvider.Supplies(),
                _wellKnownQualityProvider.Condition(), _wellKnownQualityProvider.Terror(),
                _wellKnownQualityProvider.Hull(), _wellKnownQualityProvider.MaxHull(),
                _wellKnownQualityProvider.Crew(), _wellKnownQualityProvider.Quarters()
            };
            // A change to any of these qualities redraws the whole panel, hold included, through
            // Refresh.
            foreach (var quality in watched)
            {
                _disposables.Add(_characterObservable.ObserveQualityChange(quality, x => Refresh()));
            }
            // Any level change at all redraws only the hold figures.
            _disposables.Add(_characterObservable.WhenQualityLevelChange.Subscribe(x => RefreshHold()));
            _disposables.Add(_characterObservable.WhenHeatChange.Subscribe(x => _heatPresenter.Heat = x));
            // The docked flag is part of the panel's Init, so it also triggers a full redraw.
            _disposables.Add(_gameState.IsDocked.Subscribe(x => Refresh()));
            _disposables.Add(Observable.EveryUpdate().Subscribe(x => FollowGauges()));
            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(x => Clear()));
        }

        public void HideHUDUiObject()
        {
            // Both presenters are created and nulled together, so checking the survival one covers
            // the heat one too.
            if (_survivalPresenter != null)
            {
                _survivalPresenter.HideHUDUiObject();
                _heatPresenter.HideHeatUiObject();
            }
        }

        public void ShowHUDUiObject()
        {
            if (_survivalPresenter != null)
            {
                _survivalPresenter.ShowHUDUiObject();
                _heatPresenter.ShowHeatUiObject();
            }
        }

        /// <summary>
        /// Equipment enhancements change hull, hold and quarters: the HUD is drawn again from the character.
        /// </summary>
        public void UpdateForEnhancements()
        {
            Refresh();
        }

        private void Refresh()
        {
            var character = _characterService.CurrentCharacter;
            if (_survivalPresenter == null || character == null)
            {
                return;
            }
            // Init receives every figure again, not just the one that changed.
            _survivalPresenter.Init(
                Level(_wellKnownQualityProvider.Fuel()), character.PercentageThroughFuel,
                Level(_wellKnownQualityProvider.Supplies()), character.PercentageThroughSupply,
                Level(_wellKnownQualityProvider.Condition()), Level(_wellKnownQualityProvider.Terror()),
                _gameState.IsDocked.Value,
                Level(_wellKnownQualityProvider.Hull()), Level(_wellKnownQualityProvider.MaxHull()),
                Level(_wellKnownQualityProvider.Crew()), Level(_wellKnownQualityProvider.Quarters()));
            RefreshHold();
        }

        private void RefreshHold()
        {
            if (_survivalPresenter == null || _characterService.CurrentCharacter == null)
            {
                return;
            }
            _survivalPresenter.Hold = Level(_wellKnownQualityProvider.MaxHold());
            _survivalPresenter.OccupiedHold = Level(_wellKnownQualityProvider.OccupiedHold());
        }

        private void FollowGauges()
        {
            var character = _characterService.CurrentCharacter;
            if (_survivalPresenter == null || character == null)
            {
                return;
            }
            _survivalPresenter.UpdateFuelPercentage(character.PercentageThroughFuel);
            _survivalPresenter.UpdateSuppliesPercentage(character.PercentageThroughSupply);
            var overheated = _characterUpdateHandler.IsPlayerOverheated();
            // If the state stays overheated for many frames, Overheated is sent once; the first
            // cooled frame sends Cooled once.
            if (overheated != _overheated)
            {
                _overheated = overheated;
                if (overheated)
                {
                    _heatPresenter.Overheated();
                }
                else
                {
                    _heatPresenter.Cooled();
                }
            }
        }

        private int Level(Quality quality)
        {
            // Reads the current character without a null check; every caller returns early when
            // there is none.
            return _characterService.CurrentCharacter.GetEffectiveQualityLevel(quality);
        }

        private void Clear()
        {
            _disposables.Clear();
            if (_survivalPresenter != null)
            {
                _survivalPresenter.Destroy();
                _heatPresenter.Destroy();
            }
            // Both are nulled even if they were already null, so a later Refresh or FollowGauges
            // returns early.
            _survivalPresenter = null;
            _heatPresenter = null;
        }
    }
}

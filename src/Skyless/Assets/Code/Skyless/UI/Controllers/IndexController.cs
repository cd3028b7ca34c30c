/*
 * Builds and runs the port index, the list of buttons shown while docked, from a PortBehaviour.
 * DisplayIndex creates the presenter and fills the shared button list in a fixed order: areas,
 * then (off platforms) the bazaar, shops, the first shipyard and, at major docks, the bank. It
 * then subscribes to game state so the buttons are enabled, disabled, hidden and re-linked for
 * navigation as things change. Each button's action first runs SwitchIndexTo so the other
 * controllers close what they opened, then opens its own panel. DisposePresenter or
 * DisposeForTitleScreen ends the subscriptions and drops the buttons before another index is
 * built.
 */
namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    using global::Skyless.Assets.Code.Skyless.Game.Handlers;
    using System.Collections.Generic;
    using global::Priderel.Core;
    using global::Priderel.Core.DataInterfaces;
    using global::Priderel.Core.Provider;
    using global::Priderel.Core.QAssoc;
    using global::Priderel.Core.QAssocExtensions;
    using global::Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
    using global::Skyless.Assets.Code.Skyless.Game.Services;
    using global::Skyless.Assets.Code.Skyless.UI.BaseClasses;
    using global::Skyless.Assets.Code.Skyless.UI.Interfaces;
    using global::Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
    using global::Skyless.Assets.Code.Skyless.UI.Providers;
    using global::Skyless.Assets.Code.Skyless.Utilities.Logging;
    using System;
    using System.Linq;
    using UniRx;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using ILogger = global::Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

    /// <summary>
    /// The button list and subscriptions are shared by all methods here; the visibility and enable
    /// methods walk _buttons, so DisplayIndex has to run first to give the list a value.
    /// </summary>
    public class IndexController : Controller, IIndexController
    {
        private readonly ILogger _logger;

        private readonly IPresenterFactory<IIndexPresenter> _indexPresenterFactory;

        private readonly ICharacterService _characterService;

        private readonly ISettingRepository _settingRepository;

        private readonly IAreaRepository _areaRepository;

        private readonly IGameState _gameState;

        private readonly IStoryletController _storyletController;

        private readonly IStoryletService _storyletService;

        private readonly IShopService _shopService;

        private readonly IShopController _shopController;

        private readonly IWellKnownSpriteProvider _spriteProvider;

        private readonly IShipyardController _shipyardController;

        private readonly IBankController _bankController;

        private readonly IBazaarController _bazaarController;

        private readonly ICharacterObservable _characterObservable;

        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        private readonly IUIRedrawService _redrawService;

        private readonly IRuntimeInputHandler _runtimeInputHandler;

        /// <summary>
        /// Checked with both a null test and Equals(null); the second test catches an
        /// implementation whose Equals(null) returns true while the reference is still set, as a
        /// destroyed Unity object does.
        /// </summary>
        private IIndexPresenter _indexPresenter;

        /// <summary>
        /// Each entry carries an Order tag: 0 area, 1 bazaar, 2 shop, 3 shipyard, 4 bank. The
        /// visibility methods pick buttons by this number.
        /// </summary>
        private List<IIndexItemPresenter> _buttons;

        /// <summary>
        /// Filled by DisplayIndex and disposed by both dispose methods.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>
        /// Only stores its dependencies; nothing is built until DisplayIndex is called.
        /// </summary>
        public IndexController(
            ILogger logger,
            IPresenterFactory<IIndexPresenter> indexPresenterFactory,
            ICharacterService characterService,
            ISettingRepository settingRepository,
            IAreaRepository areaRepository,
            IGameState gameState,
            IStoryletController storyletController,
            IStoryletService storyletService,
            IShopService shopService,
            IShopController shopController,
            IWellKnownSpriteProvider spriteProvider,
            ICharacterObservable characterObservable,
            IShipyardController shipyardController,
            IBankController bankController,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IUIRedrawService redrawService,
            IBazaarController bazaarController,
            IRuntimeInputHandler runtimeInputHandler
        )
        {
            this._indexPresenterFactory = indexPresenterFactory;
            this._logger = logger;
            this._characterService = characterService;
            this._areaRepository = areaRepository;
            this._gameState = gameState;
            this._settingRepository = settingRepository;
            this._storyletController = storyletController;

            this._storyletService = storyletService;

            this._shopService = shopService;

            this._shopController = shopController;

            this._spriteProvider = spriteProvider;

            this._characterObservable = characterObservable;

            this._shipyardController = shipyardController;

            this._bankController = bankController;

            this._bazaarController = bazaarController;

            this._wellKnownQualityProvider = wellKnownQualityProvider;

            _redrawService = redrawService;

            _runtimeInputHandler = runtimeInputHandler;
        }

        /// <inheritdoc />
        public void DisplayIndex(PortBehaviour dock)
        {
            // A port reached straight from another (a storylet's move to another region) takes the
            // place of the index still shown.
            if (_indexPresenter != null && !_indexPresenter.Equals(null))
            {
                this.DisposePresenter();
            }
            // An empty title falls back to the landmark name, so a landmark "Harbour" gives
            // "Harbour Bazaar". A null title is not equal to string.Empty and is passed on
            // unchanged.
            var bazaarTitle = dock.BazaarTitle == string.Empty ? dock.LandmarkName + " Bazaar" : dock.BazaarTitle;
            this._bazaarController.SetBazaarText(bazaarTitle, dock.BazaarCopyText);
            this._indexPresenter = this._indexPresenterFactory.Create(Director.PortIndex, string.Empty);
            this._indexPresenter.SetTitle(dock.LandmarkName);
            // A fresh list, so no button from an earlier port stays in the navigation chain.
            this._buttons = new List<IIndexItemPresenter>();
            // Areas go first, so the first button in the list is an area; DisplayAreas selects it.
            // The dock therefore needs at least one area.
            this.DisplayAreas(dock.ListofAreas);
            // Platforms show only area buttons. The bazaar and shops appear at every other dock,
            // and the bank only at a major dock.
            if (!dock.IsPlatform)
            {
                this.DisplayBazaar(this._gameState.IsMajorDock);
                this.DisplayShops(dock.SettingId);
                if (this._gameState.IsMajorDock)
                {
                    this.DisplayBank();
                }
            }

            // True disables every button and false enables them, both through UpdateButtons, which
            // drops the change while not docked.
            this._disposables.Add(this._gameState.CannotChangeStorylet.Where(x => x).Subscribe(y => UpdateButtons(false)));
            this._disposables.Add(this._gameState.CannotChangeStorylet.Where(x => !x).Subscribe(y => UpdateButtons(true)));
            // Any quality change reruns the hidden checks and rebuilds navigation, because shop,
            // shipyard and bank access depend on qualities.
            this._disposables.Add(this._characterObservable.WhenQualityLevelChange.Subscribe(this.UpdateIndexButtonVisibility));
            // DisposePresenter shows the notification again.
            this._storyletController.StoryletNotification.Hide();
            this._shopController.InitController();
            this._shipyardController.InitController();
            // The current value is applied directly, outside the docked check in UpdateButtons.
            if (_gameState.CannotChangeStorylet.Value)
            {
                _buttons.ForEach(x => x.ButtonEnabled = false);
            }

            this._disposables.Add(this._gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => this.DisposeForTitleScreen()));
            // The initial pass sets hidden flags and navigation. The argument is the first
            // possessed quality or null. The update methods never read it and use the current
            // character instead, so either value works.
            this.UpdateIndexButtonVisibility(this._characterService.CurrentCharacter.QualitiesPossessedList.FirstOrDefault());
        }

        /// <summary>
        /// The parameter is written straight into ButtonEnabled.
        /// </summary>
        private void UpdateButtons(bool enable)
        {
            // A change that arrives while not docked is dropped, and the buttons keep their last
            // state.
            if (!_gameState.IsDocked.Value)
            {
                return;
            }

            foreach (var but in _buttons)
            {
                but.ButtonEnabled = enable;
            }
        }

        public void UpdateIndexButtonVisibility(CharacterQPossession characterQPossession)
        {
            // Hidden flags are refreshed first because the navigation pass below links only
            // visible buttons.
            this.UpdateShopVisibility(characterQPossession);
            this.UpdateShipyardVisibility(characterQPossession);
            this.UpdateBankVisibility(characterQPossession);
            Selectable previous = null;
            foreach (var but in _buttons)
            {
                if (previous == null && !but.Hidden)
                {
                    // With nothing earlier to link to, the first visible button gets explicit
                    // navigation with no targets set here, so it has no automatic vertical
                    // neighbours.
                    var nav = but.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    but.Button.navigation = nav;
                }
                else if (previous != null && !but.Hidden)
                {
                    // Only visible buttons are chained to each other; hidden buttons are left out
                    // of this mapping and keep their current navigation.
                    _runtimeInputHandler.MapVerticalNavigation(previous, but.Button);
                }

                // previous moves only on visible buttons. For A visible, B hidden, C visible, A
                // gets explicit navigation and C is mapped directly below A.
                if (!but.Hidden)
                {
                    previous = but.Button;
                }
            }
        }

        public void UpdateShopVisibility(CharacterQPossession characterQPossession)
        {
            foreach (var but in this._buttons)
            {
                if (but.Order == 2)
                {
                    // Shop buttons always have Shop set by DisplayShops. A shop is hidden while
                    // its required qualities are not open for the current character.
                    but.Hidden = !but.Shop.QualitiesRequired.OpenFor(this._characterService.CurrentCharacter);
                }
            }
        }

        public void UpdateShipyardVisibility(CharacterQPossession characterQPossession)
        {
            foreach (var but in this._buttons)
            {
                if (but.Order == 3)
                {
                    // The same rule as shops, applied to the shipyard stored on the Order 3
                    // button.
                    but.Hidden = !but.Shop.QualitiesRequired.OpenFor(this._characterService.CurrentCharacter);
                }
            }
        }

        public void UpdateBankVisibility(CharacterQPossession characterQPossession)
        {
            foreach (var but in this._buttons)
            {
                if (but.Order == 4)
                {
                    // The bank appears only once the character holds the bank storage quality at
                    // its level or higher.
                    but.Hidden = !this._characterService.CurrentCharacter.HasQualityAtLevelOrHigher(_wellKnownQualityProvider.BankStorage());
                }
            }
        }

        private void DisplayShops(int settingId)
        {
            // Sorting by Ordering sets both the order of the shop buttons and which shipyard is
            // chosen.
            var shops = this._shopService.GetShopsGivenSetting(settingId).OrderBy(x => x.Ordering); //Display them in order
            Shop shipYard = null;
            var hide = false;
            foreach (var shop in shops)
            {
                if (!this._shopService.IsShopAShipyard(shop))
                {
                    hide = !shop.QualitiesRequired.OpenFor(this._characterService.CurrentCharacter);
                    // A C# foreach variable is fresh on each pass, so each button's action opens
                    // its own shop.
                    var button = this._indexPresenter.AddItem(2, shop.Name, () => { StoreIndexAndDisplayShop(shop); }, hide);
                    button.Shop = shop;
                    button.ButtonIcon = this._spriteProvider.Sovereigns;
                    _buttons.Add(button);
                }
                else
                {
                    // Only the first shipyard in Ordering keeps a button; later ones are ignored.
                    if (shipYard == null)
                    {
                        shipYard = shop;
                    }
                }
            }

            // A setting with no shipyard gets no shipyard button.
            if (shipYard == null)
            {
                return;
            }

            hide = !shipYard.QualitiesRequired.OpenFor(this._characterService.CurrentCharacter);
            // The shipyard button is added after all shop buttons, whatever its Ordering.
            var shipyardButton = this._indexPresenter.AddItem(3, shipYard.Name, () => { StoreIndexAndDisplayShipyard(shipYard); }, hide);
            shipyardButton.Shop = shipYard;
            shipyardButton.ButtonIcon = this._spriteProvider.Sovereigns;
            _buttons.Add(shipyardButton);
        }

        /// <summary>
        /// Opening one index entry first has the other entries close what they opened; an area
        /// (opening null) closes all five.
        /// </summary>
        private void SwitchIndexTo(IController opening)
        {
            // Interface references are compared by identity, so null matches none of the five and
            // closes them all.
            if (opening != _storyletController)
            {
                _storyletController.ProcessIndexSwitching();
            }

            if (opening != _shopController)
            {
                _shopController.ProcessIndexSwitching();
            }

            if (opening != _shipyardController)
            {
                _shipyardController.ProcessIndexSwitching();
            }

            if (opening != _bazaarController)
            {
                _bazaarController.ProcessIndexSwitching();
            }

            if (opening != _bankController)
            {
                _bankController.ProcessIndexSwitching();
            }
        }

        private void StoreIndexAndDisplayShop(Shop shop)
        {
            SwitchIndexTo(_shopController);
            // The EventSystem's current selection is handed to the shop controller before it
            // displays. The switch runs first so the other panels close before this one opens.
            this._shopController.StoreIndexButton(EventSystem.current.currentSelectedGameObject);
            this._shopController.DisplayShop(shop);
        }

        private void StoreIndexAndDisplayShipyard(Shop shipYard)
        {
            SwitchIndexTo(_shipyardController);
            this._shipyardController.StoreIndexButton(EventSystem.current.currentSelectedGameObject);
            this._shipyardController.DisplayShipyard(shipYard);
        }

        private void DisplayAreas(List<int> areaIds)
        {
            var areas = this.RetrieveAreas(areaIds);
            foreach (var area in areas)
            {
                var buttonName = area.Name;
                // Area buttons are never hidden, so they stay visible whatever the character's
                // qualities.
                var button = _indexPresenter.AddItem(0, buttonName, () => MoveToArea(area), false);
                button.Area = area;
                _buttons.Add(button);
            }

            // The first button, an area, becomes the left-side object and is selected. This fails
            // if no area button was added.
            _runtimeInputHandler.SetLeftObj(_buttons.FirstOrDefault().Trans.gameObject);
            _runtimeInputHandler.SetLeftSelected();
        }

        private void DisplayBazaar(bool majorPort)
        {
            // The bazaar is toggled rather than only opened, after the others close. Its
            // GameObject is stored with the bazaar controller.
            var button = this._indexPresenter.AddItem(1, "Bazaar", () => { SwitchIndexTo(_bazaarController); this._bazaarController.Toggle(); }, false);
            button.ButtonIcon = this._spriteProvider.Bank;
            _buttons.Add(button);
            _bazaarController.StoreBazaarIndexButton(button.Button.gameObject);
        }

        private void DisplayBank()
        {
            var hide = !this._characterService.CurrentCharacter.HasQualityAtLevelOrHigher(_wellKnownQualityProvider.BankStorage());
            // Starts hidden without the bank storage quality; UpdateBankVisibility shows it later
            // when that quality is gained.
            var button = this._indexPresenter.AddItem(4, "Bank", () => { SwitchIndexTo(_bankController); this._bankController.Toggle(); }, hide);
            button.ButtonIcon = this._spriteProvider.Bank;
            _buttons.Add(button);
            _bankController.StoreBankIndexButton(button.Button.gameObject);
        }

        private void MoveToArea(Area area)
        {
            // As each other entry does when it opens, the area takes the primary panel from what
            // an entry closed by the switch left there.
            SwitchIndexTo(null);
            Director.ClearPanel(PanelOrder.Primary);
            // A character at an event leaves the storylet first.
            if (this._characterService.CurrentCharacter.AtEvent != null)
            {
                this._storyletService.GoBackFromStorylet();
            }

            // Moving to the area the character is already in is skipped; the storylets are still
            // listed again below.
            if (this._characterService.CurrentCharacter.CurrentArea != area)
            {
                this._characterService.CurrentCharacter.MoveToArea(area);
            }

            GameObject uiScreen = null;
            // uiScreen stays null if no button holds this area, and that null is what gets stored.
            var but = this._buttons.FirstOrDefault(x => x.Area == area);
            if (but != null)
            {
                uiScreen = but.Button.gameObject;
            }

            // Lists the area's storylets, signals the redraw service, then stores the area button
            // with the storylet controller.
            this._storyletController.AvailableStorylets();
            _redrawService.PortIndexOpened();
            this._storyletController.StoreIndexButton(uiScreen);
        }

        /// <inheritdoc />
        public void DisposePresenter()
        {
            // Resets the buttons and ends the subscriptions. The presenter is disposed only while
            // it still exists, and the notification hidden by DisplayIndex is shown again.
            this._buttons = new List<IIndexItemPresenter>();
            _disposables.ForEach(x=>x.Dispose());
            if (_indexPresenter != null && !_indexPresenter.Equals(null))
            {
                this._indexPresenter.Dispose();
            }

            this._storyletController.StoryletNotification.Show();
        }

        /// <inheritdoc />
        public void DisposeForTitleScreen()
        {
            // Unlike DisposePresenter, this leaves the storylet notification as it is.
            this._buttons = new List<IIndexItemPresenter>();
            _disposables.ForEach(x=>x.Dispose());
            // The presenter is disposed while docked, or when it does not report itself equal to
            // null.
            if (_gameState.IsDocked.Value || !_indexPresenter.Equals(null))
            {
                this._indexPresenter.Dispose();
            }
        }

        private List<Area> RetrieveAreas(List<int> areas)
        {
            // Keeps the id order, so the area buttons follow the dock's list; a repeated id yields
            // a repeated area and button.
            return areas.Select(id => _areaRepository.Get(id)).ToList();
        }
    }
}

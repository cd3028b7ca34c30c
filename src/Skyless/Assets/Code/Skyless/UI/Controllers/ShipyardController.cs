/*
 * Runs the shipyard screen. Opening a shop builds a primary scroll panel and a secondary art
 * panel, pauses the game, and fills the panel with one row for each ship sold there except the
 * locomotive the player already owns. Each row shows stat and cost differences against the current
 * train, whether the player can afford it, and a blueprint carrying slot presenters for that ship.
 * Picking a row runs ChangeLocomotive, which moves the money, switches locomotive and opens a
 * naming modal; confirming the name stores it, refreshes hold and weapons, redraws the list and
 * saves. Closing drops all panel and shop state, destroys the shipyard presenter and unpauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Keeps the panels, the shop on show and an open flag between calls; the flag decides whether
    /// closing or index switching has anything to clear.
    /// </summary>
    public class ShipyardController : Controller, IShipyardController
    {
        private readonly IShopService _shopService;
        /// <summary>
        /// Built together with _artPanel by CreatePanel and nulled together on every clear, so the
        /// next read of either getter rebuilds both.
        /// </summary>
        private IScrollPanelPresenter _shipyardPanel;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPresenterFactory<IShipyardPresenter> _shipFactory;
        private readonly IPresenterFactory<IShipAvailabilityPresenter> _shipAvailabilityFactory;
        private readonly IPresenterFactory<IScrollPanelPresenter> _panelFactory;
        private readonly IPresenterFactory<ILocomotiveRenamingPresenter> _renamingPresenterFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IPresenterFactory<IEquipmentSlotPresenter> _equipmentSlotPresenterFactory;
        private readonly IPlayerShipService _playerShipService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterService _characterService;
        private readonly ILocomotiveService _locoService;
        private readonly IGameState _gameState;
        private readonly IUIRedrawService _redrawService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private ILocomotiveRenamingPresenter _locoNamingPres;
        private readonly IGamepadNavService _gamepadNavService;
        /// <summary>
        /// Null means nothing is shown, and RedrawShipyard then does nothing.
        /// </summary>
        private Shop _currentShipyard;
        private IShipyardPresenter _shipyardPres;
        /// <summary>
        /// True from DisplayShipyard until DisposePresenter, CheckIfShouldClose or
        /// ProcessIndexSwitching resets it, which keeps a second close from clearing twice.
        /// </summary>
        private bool _currentlyOpen;
        private Button _randomButton;
        private IArtPanelPresenter _artPanel;
        private GameObject _indexBtn;

        public ShipyardController(IShopService shopService,
            IPresenterFactory<IArtPanelPresenter> artworkFactory,
            IPresenterFactory<IShipyardPresenter> shipFactory,
            IGameState gameState,
            IPresenterFactory<IScrollPanelPresenter> panelFactory,
            IPresenterFactory<IShipAvailabilityPresenter> shipAvailabilityFactory,
            IPresenterFactory<ILocomotiveRenamingPresenter> renamingPresenterFactory,
            IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            ICharacterService characterService,
            IWellKnownQualityProvider wellKnownQualityProvider,
            ILocomotiveService locoService,
            IPresenterFactory<IEquipmentSlotPresenter> equipmentSlotPresenterFactory,
            IPlayerShipService playerShipService, IUIRedrawService redrawService,
            IRuntimeInputHandler runtimeInputHandler,
            IGamepadNavService gamepadNavService)
        {
            _shopService = shopService;
            _artworkFactory = artworkFactory;
            _shipFactory = shipFactory;
            _gameState = gameState;
            _panelFactory = panelFactory;
            _shipAvailabilityFactory = shipAvailabilityFactory;
            _renamingPresenterFactory = renamingPresenterFactory;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _buttonFactory = buttonFactory;
            _locoService = locoService;
            _equipmentSlotPresenterFactory = equipmentSlotPresenterFactory;
            _playerShipService = playerShipService;
            _redrawService = redrawService; 
            // Registers this instance with the redraw service as soon as it is constructed.
            _redrawService.AssignShipyardController(this);
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
        }

        /// <summary>
        /// Reading this when the field is null runs CreatePanel, so a first read also builds the
        /// art panel, hands both to the Director and pauses the game.
        /// </summary>
        public IScrollPanelPresenter ShipPanel
        {
            get
            {
                if (_shipyardPanel == null)
                {
                    CreatePanel();
                }
                return _shipyardPanel;
            }
        }

        public IArtPanelPresenter ArtworkPanel
        {
            get
            {
                if (_artPanel == null)
                {
                    CreatePanel();
                }
                return _artPanel;
            }
        }

        /// <summary>
        /// Builds the scroll panel and the art panel as a pair, routes the panel's toggle-off and
        /// close click to DisposePresenter, installs both with the Director and forces a paused
        /// notification even when the game was already paused.
        /// </summary>
        private void CreatePanel()
        {
            _shipyardPanel = _panelFactory.Create(Director.PrimaryPanel, string.Empty);
            // _shipyardPanel is already assigned, so this getter read returns it without calling
            // CreatePanel again.
            ShipPanel.SetHasSecondary(true);
            _artPanel = _artworkFactory.Create(Director.SecondaryPanel, string.Empty);
            _shipyardPanel.SetToggleFunctions(Show, DisposePresenter);
            _shipyardPanel.OnCloseClick.Subscribe(x =>
            {
                DisposePresenter();
            });
            Director.SetPanels(_shipyardPanel, _artPanel, true);
            _gameState.GamePaused.SetValueAndForceNotify(true);
        }

        /// <summary>
        /// Only empties the Director's primary slot and forgets both panels; the open flag, the
        /// current shop, the shipyard presenter and the pause state are left as they are.
        /// </summary>
        public void ClearPanel()
        {
            Director.ClearPanel(PanelOrder.Primary);
            _shipyardPanel = null;
            _artPanel = null;
        }

        /// <summary>
        /// Full close: clears the open flag, empties the primary panel, drops state through
        /// ClearDown and only then unpauses the game.
        /// </summary>
        public void DisposePresenter()
        {
            _currentlyOpen = false;
            Director.ClearPanel(PanelOrder.Primary);
            ClearDown();
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }

        /// <summary>
        /// Destroys _shipyardPres without a null check, so it expects RedrawShipyard to have run at
        /// least once. Selection then returns to the stored index button, if one was given.
        /// </summary>
        private void ClearDown()
        {
            _shipyardPanel = null;
            _artPanel = null;
            _currentShipyard = null;
            _shipyardPres.Destroy();
            if (_indexBtn != null)
            {
                _runtimeInputHandler.SetFirstSelected(_indexBtn);
            }
        }

        /// <summary>
        /// Used when the port index switches tabs. It does nothing unless the shipyard is open, and
        /// unlike DisposePresenter it neither clears the Director's panel nor unpauses.
        /// </summary>
        public void ProcessIndexSwitching()
        {
            if (_currentlyOpen == false)
            {
                return;
            }
            ClearDown();
            _currentlyOpen = false;
        }

        public void InitController()
        {
            Init();
        }

        private void Init()
        {
        }

        /// <summary>
        /// This button gets gamepad selection back whenever the shipyard clears down.
        /// </summary>
        public void StoreIndexButton(GameObject indexBtn)
        {
            _indexBtn = indexBtn;
        }

        public void DisplayShipyard(Shop shop)
        {
            _redrawService.PortIndexOpened(false, false, true, false, false);
            // Any shipyard still open is disposed first, which destroys its presenter and
            // unpauses, before the new one is marked open.
            CheckIfShouldClose();
            _currentlyOpen = true;
            _currentShipyard = shop;
            // Dropping the panel references makes the ArtworkPanel read below run CreatePanel,
            // which builds fresh panels and pauses the game again.
            ClearPanel();
            
            ArtworkPanel.SetImages(ImageHelper.GetIcon(string.Empty, IconSize.Ambient),
                ImageHelper.GetIcon(shop.Image, IconSize.Normal));
            // Rows must exist before the gamepad navigation info is built from the button
            // container.
            RedrawShipyard();
            _gamepadNavService.CreateGamepadNavInfo(ShipPanel.GetButtonContainer(), true, false, false,true, 
                false, true, false, false);
            // While the list is showing, the back input closes the shipyard.
            _runtimeInputHandler.SetBackAction(CheckIfShouldClose);
        }

        private void CheckIfShouldClose()
        {
            if (_currentlyOpen)
            {
                DisposePresenter();
                _currentlyOpen = false;
            }
        }

        /// <summary>
        /// Rebuilds the whole list from scratch on each call. The previous shipyard presenter is
        /// destroyed and a new one is created under the panel content, seeded with the player's
        /// effective Sovereigns level.
        /// </summary>
        public void RedrawShipyard()
        {
            if (_currentShipyard == null)
            {
                return;
            }
            if (_shipyardPres != null)
            {
                _shipyardPres.Destroy();
            }
            _shipyardPres = _shipFactory.Create(ShipPanel.GetContent(), string.Empty);
            _shipyardPres.Initialize(_currentShipyard,
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                    _wellKnownQualityProvider.Sovereigns()));

            float height = 0f;
            // The owned locomotive quality and its trade-in value apply to every row below.
            Quality currentTrain = _locoService.ReturnLocoQuality();
            int currentTrainValue = _shopService.ReturnCurrentTrainsValue(currentTrain);
            List<Availability> availabilities = _shopService.ReturnShipsInShop(_currentShipyard);
            // The player's slots are split by category once and shared by every row's diagram.
            List<Slot> auxSlots = _characterService.CurrentCharacter.Slots.Where(x =>
                x.Category == Category.Auxiliary).ToList();
            List<Slot> bridgeSlots = _characterService.CurrentCharacter.Slots.Where(x =>
                x.Category == Category.Bridge).ToList();
            List<Slot> platSlots = _characterService.CurrentCharacter.Slots.Where(x =>
                x.Category == Category.Plating).ToList();
            List<Slot> smallWepSlots = _characterService.CurrentCharacter.Slots.Where(x =>
                x.Category == Category.SmallWeapon).ToList();
            List<Slot> largeWepSlots = _characterService.CurrentCharacter.Slots.Where(x =>
                x.Category == Category.LargeWeapon).ToList();
            // Only the first scout slot is used, and it is null when the player has none.
            Slot scoutSlot = _characterService.CurrentCharacter.Slots.FirstOrDefault(x =>
                x.Category == Category.Scout);
            bool first = true;
            IShipAvailabilityPresenter lastPresenter = null;
            var shipPresList = new List<IShipAvailabilityPresenter>();
            // The owned ship is filtered out, so a shop offering three ships that include the
            // current one yields two rows.
            foreach (Availability availability in availabilities.Where(x => x.Quality != currentTrain))
            {
                ShopService.ShipTradeStats stats = _shopService.ReturnShipTradeStats(availability.Quality);
                ShopService.ShipTradeStats currStats = _shopService.ReturnShipTradeStats(currentTrain);
                IShipAvailabilityPresenter shipAvailView =
                    _shipAvailabilityFactory.Create(_shipyardPres.Trans, string.Empty);
                // A negative difference is what the player must add from the purchase quality.
                // Trade value 500 against cost 800 gives -300; holding 250 makes 250 - 300 = -50,
                // so the row is unaffordable, while holding exactly 300 gives 0, which passes.
                int moneyDifference = currentTrainValue - availability.Cost;
                bool afford = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.PurchaseQuality) +
                              moneyDifference >= 0;
                shipAvailView.Initialize(availability.Quality, stats.Armour,
                    _locoService.ReturnTradeDifference(currStats.Armour, stats.Armour), stats.Quarters,
                    _locoService.ReturnTradeDifference(currStats.Quarters, stats.Quarters), stats.Hold,
                    _locoService.ReturnTradeDifference(currStats.Hold, stats.Hold), 0, moneyDifference,
                    _locoService.ReturnCostDifference(currentTrainValue, availability.Cost),
                    afford,
                    ChangeLocomotive, currentTrainValue, availability);
                // The row's prefab provides the diagram whose blueprint and slot anchors get
                // filled for this candidate ship.
                LocoPresenter pres = shipAvailView.LoadShipPrefab();
                pres.BluePrint.sprite = _playerShipService.ReturnShipBlueprint(availability.Quality.Id);
                AddSlotsToDiagram(pres, availability.Quality.Id, auxSlots, bridgeSlots, platSlots, smallWepSlots,
                    largeWepSlots, scoutSlot);
                // Only the first row takes explicit navigation and the initial gamepad selection.
                // Each later row is chained vertically to the previous row's trade button, so up
                // and down walk the list in order.
                if (first)
                {
                    height = shipAvailView.Trans.rect.height;
                    Navigation nav = shipAvailView.TradeButton.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    shipAvailView.TradeButton.navigation = nav;
                    first = false;
                    _runtimeInputHandler.SetFirstSelected(shipAvailView.TradeButton.gameObject);
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(lastPresenter.TradeButton,
                        shipAvailView.TradeButton);
                }
                lastPresenter = shipAvailView;
                shipPresList.Add(shipAvailView);
            }
            // Hands the finished rows and the scroll rect to the shipyard presenter.
            _shipyardPres.StorePanel(shipPresList, ShipPanel.ScrollRect);
        }

        /// <summary>
        /// Draws, for each category, as many slot presenters as the candidate ship has, pairing
        /// them by index with the player's current slots.
        /// </summary>
        private void AddSlotsToDiagram(LocoPresenter locoPres, int shipQualityId,
            List<Slot> auxSlots, List<Slot> bridgeSlots, List<Slot> platSlots, List<Slot> smallWepSlots,
            List<Slot> largeWepSlots, Slot scoutSlot)
        {
            int auxCount = _playerShipService.ReturnSlotCategoryCount(shipQualityId, Category.Auxiliary);
            int bridgeCount = _playerShipService.ReturnSlotCategoryCount(shipQualityId, Category.Bridge);
            int platCount = _playerShipService.ReturnSlotCategoryCount(shipQualityId, Category.Plating);
            int smallWepCount = _playerShipService.ReturnSlotCategoryCount(shipQualityId, Category.SmallWeapon);
            int largeWepCount = _playerShipService.ReturnSlotCategoryCount(shipQualityId, Category.LargeWeapon);
            // Each list is indexed up to the candidate ship's slot count. If the player has fewer
            // slots of that category than the candidate ship offers, the extra slots are drawn
            // empty.
            for (int i = 0; i < largeWepCount; i++)
            {
                // Large and small weapons share two anchors: a slot goes into Weapon1 while it has
                // no children and into Weapon2 otherwise. Large weapons are placed first, so they
                // claim Weapon1 before any small weapon.
                IEquipmentSlotPresenter pres = _equipmentSlotPresenterFactory.Create(
                    locoPres.Weapon1.childCount < 1 ? locoPres.Weapon1 : locoPres.Weapon2, string.Empty);
                pres.Init(i < largeWepSlots.Count ? largeWepSlots[i] : new Slot { Category = Category.LargeWeapon }, true);
            }
            for (int i = 0; i < smallWepCount; i++)
            {
                IEquipmentSlotPresenter pres = _equipmentSlotPresenterFactory.Create(
                    locoPres.Weapon1.childCount < 1 ? locoPres.Weapon1 : locoPres.Weapon2, string.Empty);
                pres.Init(i < smallWepSlots.Count ? smallWepSlots[i] : new Slot { Category = Category.SmallWeapon }, true);
            }
            for (int i = 0; i < auxCount; i++)
            {
                IEquipmentSlotPresenter pres = _equipmentSlotPresenterFactory.Create(locoPres.Auxiliary, string.Empty);
                pres.Init(i < auxSlots.Count ? auxSlots[i] : new Slot { Category = Category.Auxiliary }, true);
            }
            for (int i = 0; i < bridgeCount; i++)
            {
                IEquipmentSlotPresenter pres = _equipmentSlotPresenterFactory.Create(locoPres.Bridge, string.Empty);
                pres.Init(i < bridgeSlots.Count ? bridgeSlots[i] : new Slot { Category = Category.Bridge }, true);
            }
            for (int i = 0; i < platCount; i++)
            {
                IEquipmentSlotPresenter pres = _equipmentSlotPresenterFactory.Create(locoPres.Plating, string.Empty);
                pres.Init(i < platSlots.Count ? platSlots[i] : new Slot { Category = Category.Plating }, true);
            }
            // Exactly one scout slot is always drawn. scoutSlot is null when the player has none,
            // and an empty one is drawn then.
            IEquipmentSlotPresenter slotPres = _equipmentSlotPresenterFactory.Create(locoPres.Scout, string.Empty);
            slotPres.Init(scoutSlot ?? new Slot { Category = Category.Scout }, true);
        }

        /// <summary>
        /// Called by a row's trade button. It credits the sell price in Sovereigns, debits the
        /// ship's cost from its purchase quality, switches the locomotive, then opens the naming
        /// modal.
        /// </summary>
        private void ChangeLocomotive(Quality newLoco, ShipAvailabilityPresenter pres, int sellPrice, 
            Availability availability)
        {
            // Marks the game state as changing locomotives before any money moves.
            _gameState.ChangingLocomotives = true;
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Sovereigns(), sellPrice);
            // Cost is negated because AcquireQuality is called here with the amount to add.
            _characterService.CurrentCharacter.AcquireQuality(availability.PurchaseQuality,
                -(availability.Cost));
            _locoService.SwitchLocomotive(newLoco);
            // The name callbacks go to Initialise and are also subscribed to the two buttons
            // created below.
            _locoNamingPres = _renamingPresenterFactory.Create(Director.Modal, string.Empty);
            _locoNamingPres.Initialise("Name your locomotive", string.Empty, ApplyLocomotiveName, RandomName);
            _gameState.ShipRenameInterfaceOpen = true;
            IMenuButtonPresenter randomPres = _buttonFactory.Create(_locoNamingPres.ButtonContainer, string.Empty);
            randomPres.WhenClickButton.Subscribe(x => RandomName());
            randomPres.ButtonText = "Random name";
            IMenuButtonPresenter confirmPres = _buttonFactory.Create(_locoNamingPres.ButtonContainer, string.Empty);
            confirmPres.WhenClickButton.Subscribe(x => ApplyLocomotiveName());
            confirmPres.ButtonText = "Confirm";
            _locoNamingPres.SetupConfirmButton(confirmPres);
            // Explicit navigation for the modal: down from the input goes to Random, up from
            // Random or Confirm goes to the input, and Random and Confirm are linked sideways.
            Navigation  randomButtonNav = randomPres.Button.navigation;
            randomButtonNav.mode = Navigation.Mode.Explicit;
            randomButtonNav.selectOnUp =_locoNamingPres.Input;
            randomPres.Button.navigation = randomButtonNav;
            _runtimeInputHandler.MapHorizontalNavigation(randomPres.Button, confirmPres.Button);
           
            Navigation inputNav = _locoNamingPres.Input.navigation;
            inputNav.mode = Navigation.Mode.Explicit;
            inputNav.selectOnDown = randomPres.Button;
            _locoNamingPres.Input.navigation = inputNav;
            
            Navigation confirmNav = confirmPres.Button.navigation;
            confirmNav.selectOnUp = _locoNamingPres.Input;
            confirmPres.Button.navigation = confirmNav;
            // Stored so DummyBackAction can move selection back to it.
            _randomButton = randomPres.Button;
            _runtimeInputHandler.SetFirstSelected(randomPres.Button.gameObject);
            // While naming, back does not close anything: DummyBackAction reselects the Random
            // button and registers itself again, so the modal stays until a name is applied.
            _runtimeInputHandler.SetBackAction(DummyBackAction);
        }

        private void DummyBackAction()
        {
            _runtimeInputHandler.SetFirstSelected(_randomButton.gameObject);
            _runtimeInputHandler.SetBackAction(DummyBackAction);
        }

        /// <summary>
        /// Writes the input text, unchecked and possibly empty, as the name of the possession
        /// equipped in the CurrentLocomotive quality, then tears down the modal.
        /// </summary>
        private void ApplyLocomotiveName()
        {
            _characterService.CurrentCharacter.QualitiesPossessedDictionary()[
                _wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.Name
                = _locoNamingPres.Input.text;
            _locoNamingPres.Destroy();
            _locoService.UpdateHold();
            _locoService.EnsureWeaponsAreEquipped();
            // The redraw runs after the switch, so the new locomotive drops out of the list, the
            // old one can show up as a row, and every difference is recomputed against the new
            // trade value.
            RedrawShipyard();
            // Saves only after hold, weapons and the list have been updated. Back then closes the
            // shipyard again, and the rename flag is cleared last.
            _characterService.Save(_gameState.IsMajorDock);
            _runtimeInputHandler.SetBackAction(CheckIfShouldClose);
            _gameState.ShipRenameInterfaceOpen = false;
        }

        private void RandomName()
        {
            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length - 1.
            string name = LocomotiveConstants.StartingNames[Random.Range(0, LocomotiveConstants.StartingNames.Length)];
            _locoNamingPres.Input.text = name;
        }

        private void Show()
        {
        }

        private void Hide()
        {
        }
    }
}

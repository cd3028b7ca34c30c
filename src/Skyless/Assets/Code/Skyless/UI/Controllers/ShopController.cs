/*
 * Drives the shop screen: it opens, switches and closes a shop, builds its buy and sell rows, and
 * carries out trades through the shop service. DisplayShop decides whether a request opens,
 * switches or closes the shop. RedrawShop clears the panels and rebuilds them, and the ShopPanel
 * and ArtworkPanel properties recreate both presenters lazily. Each row is recorded as a ShopItem
 * so the quantity, purchase and sell callbacks can find their presenter again. Quality-change
 * subscriptions keep row counts current until DisposePresenter or ProcessIndexSwitching disposes
 * them. InitController must run before the first panel is created, because CreatePanel adds to the
 * subscription list that Init creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Presenters;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Shops;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	public class ShopController : Controller, IShopController
    {
        private readonly IShopService _shopService;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPresenterFactory<IShopPresenter> _shopFactory;
        private readonly IPresenterFactory<IAvailabilityPresenter> _availabilityFactory;
        private readonly ICharacterService _characterService;
        private readonly ICharacterObservable _characterObservable;
        private readonly IEquipmentService _equipmentService;
        private readonly IUIRedrawService _redrawService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;

        private readonly IGameState _gameState;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        private IShopPresenter _shopPanel;
        private IArtPanelPresenter _artPanel;
        private IMenuButtonPresenter _footerButton;

        /// <summary>
        /// One entry per row built by RedrawShop, buy rows first and then sell rows. An
        /// availability that can be both bought and sold appears twice, told apart by IsBuy.
        /// </summary>
        private List<ShopItem> _shopItemCollections = new List<ShopItem>();
        /// <summary>
        /// Subscriptions disposed when the shop closes: the per-row quality watchers and the
        /// title-screen watcher added by CreatePanel. It is created in Init, so it stays null until
        /// InitController runs.
        /// </summary>
        private List<IDisposable> _disposable;
        /// <summary>
        /// The shop now shown. It is null after any ClearDown, which is why RedrawShop sets it only
        /// after clearing.
        /// </summary>
        private Shop _currentShop;
        /// <summary>
        /// First row of each list, which gets gamepad focus when its tab is shown. Both are reset
        /// at the start of every redraw, so an empty list leaves no focus target.
        /// </summary>
        private IAvailabilityPresenter _firstBuyItem;
        private IAvailabilityPresenter _firstSellItem;
        /// <summary>
        /// Button that receives focus again whenever ClearDown runs.
        /// </summary>
        private GameObject _indexBtn;
        /// <summary>
        /// True from the DisplayShop call that opens a shop until DisposePresenter or
        /// ProcessIndexSwitching. DisplayShop reads it to choose between opening, switching and
        /// closing.
        /// </summary>
        private bool _isOpen;

        public ShopController(IShopService shopService, IPresenterFactory<IArtPanelPresenter> artworkFactory, IPresenterFactory<IShopPresenter> shopFactory,
                            IPresenterFactory<IAvailabilityPresenter> availabilityFactory, IGameState gameState, ICharacterService characterService,
                            ICharacterObservable characterObservable, IWellKnownQualityProvider wellKnownQualityProvider, IHoldController holdController,
                            IEquipmentService equipmentService, IUIRedrawService redrawService, IRuntimeInputHandler runtimeInputHandler,
                            IGamepadNavService gamepadNavService)
        {
            _shopService = shopService;
            _artworkFactory = artworkFactory;
            _shopFactory = shopFactory;
            _availabilityFactory = availabilityFactory;
            _gameState = gameState;
            _characterService = characterService;
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _equipmentService = equipmentService;
            _redrawService = redrawService;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;

            // Hands this controller to the redraw service at construction time, before any shop is
            // shown.
            _redrawService.AssignShop(this);
        }

        /// <summary>
        /// Creates the shop and artwork panels together on first access and again after ClearDown
        /// nulls them, so reading either property after a clear builds fresh presenters.
        /// </summary>
        public IShopPresenter ShopPanel
        {
            get
            {
                if (_shopPanel == null)
                {
                    CreatePanel();
                }
                return _shopPanel;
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
        /// Must be called before any shop is displayed, because it creates the subscription list
        /// that CreatePanel and RedrawShop add to.
        /// </summary>
        public void InitController()
        {
            Init();
        }

        /// <summary>
        /// Resets the row list and the subscription list, then hooks UI redraws to the jettison
        /// modal trigger and to equipment changes.
        /// </summary>
        private void Init()
        {
            _shopItemCollections = new List<ShopItem>();

            _disposable = new List<IDisposable>();

            // Update UI to mimic QM at end of turn
            _gameState.InJettisonModal.BindSingleTrigger(() => _redrawService.UiRedraw());

            // Shop rows subtract slotted quantities, so their counts depend on what is equipped,
            // and an equipment change triggers a redraw.
            _characterObservable.WhenEquipmentChange.Subscribe(x =>
            {
                _redrawService.UiRedraw();
            });
        }

        /// <summary>
        /// Builds the shop in the primary panel and the artwork in the secondary one, and pauses
        /// the game while the shop is up. Closing is tied to both the close button and a return to
        /// the title screen.
        /// </summary>
        private void CreatePanel()
        {
            _shopPanel = _shopFactory.Create(Director.PrimaryPanel);
            _artPanel = _artworkFactory.Create(Director.SecondaryPanel);

            _shopPanel.SetToggleFunctions(Show, DisposePresenter);
            _shopPanel.OnCloseClick.Subscribe(x =>
            {
                DisposePresenter();
            });

            Director.SetPanels(_shopPanel, _artPanel);

            // SetValueAndForceNotify notifies subscribers even when the game was already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);

            _disposable.Add(_gameState.ReturningToTitleScreen.Where(x => x == true).Subscribe(y =>
            {
                DisposePresenter();
            }));
        }

        /// <summary>
        /// Clears the controller state and the primary panel only. Subscriptions in _disposable are
        /// not disposed here, so RedrawShop can rebuild without closing.
        /// </summary>
        public void ClearPanel()
        {
            ClearDown();
            Director.ClearPanel(PanelOrder.Primary);                // Do not dispose of secondary placeholder panel
        }

        /// <summary>
        /// Full close: disposes every stored subscription and clears the primary panel. The game is
        /// unpaused only when the director reports no panels left, so another open panel keeps the
        /// pause.
        /// </summary>
        public void DisposePresenter()
        {
            _isOpen = false;
            ClearDown();
            _disposable.ForEach(x => x.Dispose());
            Director.ClearPanel(PanelOrder.Primary);                        // Do not dispose of secondary placeholder panel

            if (Director.PanelsEmpty() == true)
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }

        /// <summary>
        /// Nulls both panel references, so the next ShopPanel or ArtworkPanel access builds new
        /// presenters. When an index button is stored, focus moves back to it.
        /// </summary>
        private void ClearDown()
        {
            _currentShop = null;
            _shopItemCollections = new List<ShopItem>();

            _shopPanel = null;
            _artPanel = null;

            if (_indexBtn != null)
            {
                _runtimeInputHandler.SetFirstSelected(_indexBtn);
            }
        }

        /// <summary>
        /// Closes the shop state when switching index pages, without touching the director's panels
        /// or the pause flag. It does nothing when the shop is not open.
        /// </summary>
        public void ProcessIndexSwitching()
        {
            if (_isOpen == false)
            {
                return;
            }

            _isOpen = false;
            ClearDown();
            _disposable.ForEach(x => x.Dispose());
        }

        public void StoreIndexButton(GameObject indexBtn)
        {
            _indexBtn = indexBtn;
        }

        /// <summary>
        /// Example: with shop A open, DisplayShop(A) closes it and DisplayShop(B) rebuilds for B
        /// and stays open. With nothing open, DisplayShop(A) opens A and binds the back action to
        /// closing.
        /// </summary>
        public void DisplayShop(Shop shop)
        {
            _redrawService.PortIndexOpened(false, true);

            if (_isOpen == true)
            {
                // Asking for the shop that is already open acts as a toggle and closes it.
                if (shop == _currentShop)
                {
                    DisposePresenter();
                    return;
                }

                RedrawShop(shop);
                return;
            }

            _isOpen = true;
            RedrawShop(shop);
            _runtimeInputHandler.SetBackAction(() => DisposePresenter());
        }

        /// <summary>
        /// Rebuilds the whole shop. It clears the old panels and recreates them through ShopPanel,
        /// then adds one row per buyable availability followed by one per sellable availability,
        /// chaining gamepad navigation within each list. The buy tab is selected at the end.
        /// </summary>
        public void RedrawShop(Shop shop)
        {
            _firstBuyItem = null;
            _firstSellItem = null;

            // ClearPanel nulls _currentShop and both panel references. The shop must therefore be
            // stored after this call, and the ShopPanel access below creates fresh panels.
            ClearPanel();
            _currentShop = shop;

            // Passes the character's sovereign level for the currency display, plus callbacks that
            // switch between the buy and sell tabs.
            ShopPanel.Initialize(shop, _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()), () => ShopPanelClicked(true), () => ShopPanelClicked(false));

            var collections = new List<IAvailabilityPresenter>();

            var firstRow = true;

            IAvailabilityPresenter previousAvailabilityPresenter = null;
            // Only availabilities with a positive cost get a buy row; a cost of zero or below is
            // left out.
            foreach (var availability in shop.Availabilities.Where(x => x.Cost > 0))
            {
                var characterHas = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.Quality);
                // For slot categories the count shown excludes what is currently slotted. Example:
                // owning 3 with 1 slotted shows 2.
                if (_equipmentService.IsSlotCategory(availability.Quality.Category))
                {
                    characterHas -= _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(_characterService.CurrentCharacter, availability.Quality.Id);
                }

                // Level of the quality the purchase is paid in, which ProcessTransaction later
                // debits or credits.
                var storeHolds = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.PurchaseQuality);

                var actionPresenter = _availabilityFactory.Create(ShopPanel.AvailabilitiesContainer);
                actionPresenter.Initialize(availability, true, () => PurchaseItem(availability), () => IncreaseItem(availability, true), () => DecreaseItem(availability, true), characterHas, storeHolds);
                // Keeps this row's count in step with later changes to the quality. The
                // subscription is disposed when the shop closes.
                _disposable.Add(_characterObservable.ObserveQualityChange(availability.Quality, x => UpdateQuantityPlayerOwns(availability.Quality, x.EffectiveLevel, true)));
                _shopItemCollections.Add(new ShopItem { Availability = availability, Presenter = actionPresenter, IsBuy = true });

                // Gamepad nav
                if (firstRow == true)
                {
                    // Each link is set by copying the Navigation struct, editing it and assigning
                    // it back, because Selectable.navigation returns a copy. The first row links
                    // its icon and buy button left and right, has no up link, and becomes the buy
                    // tab's focus target.
                    var actionNav = actionPresenter.BuyButton.navigation;
                    actionNav.mode = Navigation.Mode.Explicit;
                    actionNav.selectOnLeft = actionPresenter.IconButton;
                    actionPresenter.BuyButton.navigation = actionNav;

                    var iconNav = actionPresenter.IconButton.navigation;
                    iconNav.mode = Navigation.Mode.Explicit;
                    iconNav.selectOnRight = actionPresenter.BuyButton;
                    actionPresenter.IconButton.navigation = iconNav;

                    firstRow = false;
                    _firstBuyItem = actionPresenter;
                }
                else
                {
                    // previousAvailabilityPresenter is always set here, because this branch runs
                    // only after the first row has been stored. Both buttons of the previous row
                    // get a down link to this row's buy button.
                    if (previousAvailabilityPresenter != null)
                    {
                        var prevActionNav = previousAvailabilityPresenter.BuyButton.navigation;
                        prevActionNav.selectOnDown = actionPresenter.BuyButton;
                        previousAvailabilityPresenter.BuyButton.navigation = prevActionNav;

                        var prevIconNav = previousAvailabilityPresenter.IconButton.navigation;
                        prevIconNav.selectOnDown = actionPresenter.BuyButton;
                        previousAvailabilityPresenter.IconButton.navigation = prevIconNav;
                    }

                    // Both of this row's buttons get an up link to the previous row's buy button.
                    // Example: rows R1, R2 and R3 give R2 up to R1 and down to R3, and R3 keeps no
                    // down link. The last buy row is not linked to the sell list.
                    var actionNav = actionPresenter.BuyButton.navigation;
                    actionNav.mode = Navigation.Mode.Explicit;
                    actionNav.selectOnLeft = actionPresenter.IconButton;
                    actionNav.selectOnUp = previousAvailabilityPresenter.BuyButton;
                    actionPresenter.BuyButton.navigation = actionNav;

                    var iconNav = actionPresenter.IconButton.navigation;
                    iconNav.mode = Navigation.Mode.Explicit;
                    iconNav.selectOnRight = actionPresenter.BuyButton;
                    iconNav.selectOnUp = previousAvailabilityPresenter.BuyButton;
                    actionPresenter.IconButton.navigation = iconNav;
                }

                collections.Add(actionPresenter);
                previousAvailabilityPresenter = actionPresenter;
            }

            // The sell list is chained separately, starting again with no previous row.
            firstRow = true;
            previousAvailabilityPresenter = null;

            // Sell rows list owned items first. Example: A (sell 5, owned 0), B (sell 3, owned 2)
            // and C (sell 0) give B then A, and C gets no sell row.
            IList<Availability> orderedAvailabilities = new List<Availability>();

            // Ownership here uses the full effective level, without subtracting slotted items.
            foreach (var availability in shop.Availabilities.Where(x => (x.SellPrice > 0 && _characterService.CurrentCharacter.GetEffectiveQualityLevel(x.Quality) > 0)))
            {
                orderedAvailabilities.Add(availability);
            }

            // Contains uses the list's equality check, so each availability added by the first
            // pass is skipped here.
            foreach (var availability in shop.Availabilities.Where(x => (x.SellPrice > 0 && !orderedAvailabilities.Contains(x))))
            {
                orderedAvailabilities.Add(availability);
            }

            foreach (var availability in orderedAvailabilities)
            {
                // Same owned count and payment level as the buy rows, including the slotted
                // subtraction.
                var characterHas = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.Quality);
                if (_equipmentService.IsSlotCategory(availability.Quality.Category))
                {
                    characterHas -= _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(_characterService.CurrentCharacter, availability.Quality.Id);
                }

                var storeHolds = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.PurchaseQuality);

                var actionPresenter = _availabilityFactory.Create(ShopPanel.AvailabilitiesContainer);
                actionPresenter.Initialize(availability, false, () => SellItem(availability), () => IncreaseItem(availability, false), () => DecreaseItem(availability, false), characterHas, storeHolds);
                // The watcher passes false as the buying flag, so its updates target this sell
                // row.
                _disposable.Add(_characterObservable.ObserveQualityChange(availability.Quality, x => UpdateQuantityPlayerOwns(availability.Quality, x.EffectiveLevel, false)));
                _shopItemCollections.Add(new ShopItem { Availability = availability, Presenter = actionPresenter, IsBuy = false });

                // Gamepad nav
                if (firstRow == true)
                {
                    var actionNav = actionPresenter.BuyButton.navigation;
                    actionNav.mode = Navigation.Mode.Explicit;
                    actionNav.selectOnLeft = actionPresenter.IconButton;
                    // Each list starts the same way. The first row gets explicit left and right
                    // links between its icon and its buy button, and no up link. It is remembered
                    // as _firstSellItem, so switching to the sell panel focuses it.
                    actionPresenter.BuyButton.navigation = actionNav;

                    var iconNav = actionPresenter.IconButton.navigation;
                    iconNav.mode = Navigation.Mode.Explicit;
                    iconNav.selectOnRight = actionPresenter.BuyButton;
                    actionPresenter.IconButton.navigation = iconNav;

                    firstRow = false;
                    _firstSellItem = actionPresenter;
                }
                else
                {
                    // Same linking as the buy list. Past the first sell row the previous row is
                    // always set.
                    if (previousAvailabilityPresenter != null)
                    {
                        var prevActionNav = previousAvailabilityPresenter.BuyButton.navigation;
                        prevActionNav.selectOnDown = actionPresenter.BuyButton;
                        previousAvailabilityPresenter.BuyButton.navigation = prevActionNav;

                        var prevIconNav = previousAvailabilityPresenter.IconButton.navigation;
                        prevIconNav.selectOnDown = actionPresenter.BuyButton;
                        previousAvailabilityPresenter.IconButton.navigation = prevIconNav;
                    }

                    var actionNav = actionPresenter.BuyButton.navigation;
                    actionNav.mode = Navigation.Mode.Explicit;
                    actionNav.selectOnLeft = actionPresenter.IconButton;
                    actionNav.selectOnUp = previousAvailabilityPresenter.BuyButton;
                    actionPresenter.BuyButton.navigation = actionNav;

                    var iconNav = actionPresenter.IconButton.navigation;
                    iconNav.mode = Navigation.Mode.Explicit;
                    iconNav.selectOnRight = actionPresenter.BuyButton;
                    iconNav.selectOnUp = previousAvailabilityPresenter.BuyButton;
                    actionPresenter.IconButton.navigation = iconNav;
                }

                collections.Add(actionPresenter);
                previousAvailabilityPresenter = actionPresenter;
            }

            // The buy tab is selected only after every row exists, so the switch can set each
            // row's side, quantity and button state and then focus _firstBuyItem.
            DisplayShopArtwork(shop);
            ShopPanelClicked(true);
            // collections holds the buy rows followed by the sell rows.
            ShopPanel.StorePanel(collections);
        }

        /// <summary>
        /// Does nothing once ClearDown has run or while the shop is closed.
        /// </summary>
        public void RedrawShopIfOpen()
        {
            if (_currentShop != null && _isOpen == true)
            {
                RedrawShop(_currentShop);
            }
        }

        /// <summary>
        /// Refreshes only the sovereign display, without rebuilding any rows.
        /// </summary>
        public void UpdateCurrencyIfOpen()
        {
            if (_currentShop != null && _isOpen == true)
            {
                ShopPanel.UpdateCurrency(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()));
            }
        }

        /// <summary>
        /// A shop without an image shows only the ambient background. Otherwise the ambient icon
        /// and the shop image at normal size are set together.
        /// </summary>
        private void DisplayShopArtwork(Shop shop)
        {
            if (string.IsNullOrEmpty(shop.Image) == true)
            {
                ArtworkPanel.SetBackground(ImageHelper.GetIcon(shop.GetAmbientShopIcon(), IconSize.Ambient));
            }
            else
            {
                ArtworkPanel.SetImages(ImageHelper.GetIcon(shop.GetAmbientShopIcon(), IconSize.Ambient), ImageHelper.GetIcon(shop.Image, IconSize.Normal));
            }
        }

        /// <summary>
        /// Receives the new effective level from a row's quality watcher. For slot categories the
        /// slotted quantity is subtracted before the row is updated, matching the count RedrawShop
        /// shows.
        /// </summary>
        private void UpdateQuantityPlayerOwns(Quality qualityChanged, int newAmount, bool buying)
        {
            foreach (var shopItem in _shopItemCollections)
            {
                if (shopItem.Availability == qualityChanged)
                {
                    if (_equipmentService.IsSlotCategory(qualityChanged.Category))
                    {
                        newAmount -= _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(_characterService.CurrentCharacter, qualityChanged.Id);
                    }

                    shopItem.Presenter.UpdateQuantityIfActive(newAmount, buying);
                }
            }
        }

        /// <summary>
        /// Buys the quantity chosen on the row. FirstOrDefault does not filter on IsBuy, but buy
        /// rows are added before sell rows, so it finds the buy row when both exist.
        /// </summary>
        private void PurchaseItem(Availability availability)
        {
            if (_shopItemCollections == null)
            {
				return;
			}

            var targetAvailability = _shopItemCollections.FirstOrDefault(x => x.Availability == availability);
            if (targetAvailability != null)
            {
				// The payment quality changes by minus cost times quantity and the item by plus
				// quantity. Example: cost 12 and quantity 3 take 36 of the payment quality and add
				// 3 items.
				_shopService.ProcessTransaction(targetAvailability.Availability.Quality, targetAvailability.Availability.PurchaseQuality, -(availability.Cost * targetAvailability.Presenter.ReturnQuantity()), targetAvailability.Presenter.ReturnQuantity());

                if (targetAvailability.Availability.Cost > 0)
                {
                    targetAvailability.Presenter.UpdateQuantityIfActive(_characterService.CurrentCharacter.GetEffectiveQualityLevel(targetAvailability.Availability.Quality), true);
                }

                // Redraws the rest of the UI and leaves the shop as it is.
                UpdateHoldIfRequired(targetAvailability.Availability.Quality.Category);
            }

            // Wealth has changed, so each row's button state is recalculated for the quantity it
            // currently shows.
            foreach (var shopItem in _shopItemCollections)
            {
                shopItem.Presenter.SetBuySellButtonInteractability(_shopService.CheckTransactionsValidity(true, shopItem.Availability.PurchaseQuality, shopItem.Availability, shopItem.Presenter.ReturnQuantity()));
            }
        }

        /// <summary>
        /// Sells from the sell row only, matched by IsBuy being false.
        /// </summary>
        private void SellItem(Availability availability)
        {
            if (_shopItemCollections == null)
            {
				return;
			}

			var targetAvailability = _shopItemCollections.FirstOrDefault(x => x.Availability == availability && x.IsBuy == false);
			if (targetAvailability != null)
			{
				// Example: a sell price of 4 and a quantity of 5 add 20 of the payment quality and
				// remove 5 items.
				_shopService.ProcessTransaction(targetAvailability.Availability.Quality, targetAvailability.Availability.PurchaseQuality, (availability.SellPrice * targetAvailability.Presenter.ReturnQuantity()), -(targetAvailability.Presenter.ReturnQuantity()));
                targetAvailability.Presenter.UpdateQuantityIfActive(_characterService.CurrentCharacter.GetEffectiveQualityLevel(targetAvailability.Availability.Quality), false);
                // Only this row's button state is recalculated after a sale.
                targetAvailability.Presenter.SetBuySellButtonInteractability(_shopService.CheckTransactionsValidity(false, targetAvailability.Availability.PurchaseQuality, targetAvailability.Availability, targetAvailability.Presenter.ReturnQuantity()));

                UpdateHoldIfRequired(targetAvailability.Availability.Quality.Category);
            }
        }

        /// <summary>
        /// The seven listed categories redraw everything except the shop. Every other category also
        /// skips the hold redraw.
        /// </summary>
        private void UpdateHoldIfRequired(Category categoryOfItem)
        {
            if (categoryOfItem == Category.Goods || categoryOfItem == Category.Bridge || categoryOfItem == Category.Plating || categoryOfItem == Category.Auxiliary ||
                categoryOfItem == Category.SmallWeapon || categoryOfItem == Category.LargeWeapon || categoryOfItem == Category.Scout)
            {
                _redrawService.UiRedrawIgnoreShop();            // Don't want to refresh shop as we're on it
            }
            else
            {
                _redrawService.UiRedrawIgnoreHoldAndShop();
            }
        }

		/// <summary>
		/// Steps the quantity up by one on every row for this availability, buy and sell rows
		/// alike, priced for the side being traded, then rechecks whether the button may be
		/// pressed. Focus is captured before and restored after, so the selection stays where it
		/// was.
		/// </summary>
		private void IncreaseItem(Availability availability, bool buying)
        {
            var currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            if (_shopItemCollections == null)
            {
				return;
			}

			foreach (var shopItem in _shopItemCollections.Where(x => x.Availability == availability))
			{
				var price = buying == true ? shopItem.Availability.Cost : shopItem.Availability.SellPrice;
				shopItem.Presenter.AlterQuantity(1, true, price, buying, _shopService.ReturnCharactersWealthGivenPurchaseQuality(shopItem.Availability.PurchaseQuality));

                var transactionIsValid = _shopService.CheckTransactionsValidity(buying, shopItem.Availability.PurchaseQuality, shopItem.Availability, shopItem.Presenter.ReturnQuantity());

                // Disallow purchase of crew while you don't have any free bunks
                if (buying == true && shopItem.Availability.Quality == _wellKnownQualityProvider.Crew() && transactionIsValid == true)
                {
                    // Example: 10 quarters and 7 crew allow up to 3; choosing 4 disables the buy
                    // button. The check runs only when the service already allowed the trade, so
                    // it can narrow but never widen.
                    transactionIsValid = shopItem.Presenter.ReturnQuantity() <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()) - _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
                }

                shopItem.Presenter.SetBuySellButtonInteractability(transactionIsValid);
			}

            _runtimeInputHandler.SetFirstSelected(currentSelectedGameObject);
        }

		/// <summary>
		/// Mirror of IncreaseItem that steps the quantity down by one, with the same validity and
		/// crew checks.
		/// </summary>
		private void DecreaseItem(Availability availability, bool buying)
        {
            var currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            if (_shopItemCollections == null)
            {
				return;
			}

			foreach (var shopItem in _shopItemCollections.Where(x => x.Availability == availability))
			{
				var price = buying == true ? shopItem.Availability.Cost : shopItem.Availability.SellPrice;

				shopItem.Presenter.AlterQuantity(1, false, price, buying, _shopService.ReturnCharactersWealthGivenPurchaseQuality(shopItem.Availability.PurchaseQuality));
                var transactionIsValid = _shopService.CheckTransactionsValidity(buying, shopItem.Availability.PurchaseQuality, shopItem.Availability, shopItem.Presenter.ReturnQuantity());

                // Disallow purchase of crew while you don't have any free bunks
                if (buying == true && shopItem.Availability.Quality == _wellKnownQualityProvider.Crew() && transactionIsValid == true)
                {
                    transactionIsValid = shopItem.Presenter.ReturnQuantity() <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()) - _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
                }

                shopItem.Presenter.SetBuySellButtonInteractability(transactionIsValid);
			}

            _runtimeInputHandler.SetFirstSelected(currentSelectedGameObject);
        }

        /// <summary>
        /// Switches between the buy and sell tabs. Each row is told which tab is showing and which
        /// side it belongs to, and its count is refreshed. Button state is recalculated only for
        /// rows priced for the active side.
        /// </summary>
        private void ShopPanelClicked(bool buyPanel)
        {
			_runtimeInputHandler.DeselectObjects();
            ShopPanel.SetPanelButtonVisibility(buyPanel);
            foreach (var shopItem in _shopItemCollections)
            {
				shopItem.Presenter.SetToBuy(buyPanel, shopItem.IsBuy);

                shopItem.Presenter.UpdateQuantityIfActive(_characterService.CurrentCharacter.GetEffectiveQualityLevel(shopItem.Availability.Quality), buyPanel);

                if (shopItem.Availability.Cost > 0 && buyPanel == true)
                {
					var transactionIsValid = _shopService.CheckTransactionsValidity(true, shopItem.Availability.PurchaseQuality, shopItem.Availability, shopItem.Presenter.ReturnQuantity());

                    // Disallow purchase of crew while you don't have any free bunks
                    if (shopItem.Availability.Quality == _wellKnownQualityProvider.Crew() && transactionIsValid == true)
                    {
                        transactionIsValid = shopItem.Presenter.ReturnQuantity() <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()) - _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
                    }

                    shopItem.Presenter.SetBuySellButtonInteractability(transactionIsValid);
                }

                if (shopItem.Availability.SellPrice > 0 && buyPanel == false)
                {
                    shopItem.Presenter.SetBuySellButtonInteractability(_shopService.CheckTransactionsValidity(false, shopItem.Availability.PurchaseQuality, shopItem.Availability, shopItem.Presenter.ReturnQuantity()));
                }
            }

            // The list is scrolled to the top and focus goes to the first row of the active list.
            // With no rows on that side, focus stays as DeselectObjects left it.
            ShopPanel.ScrollRect.ScrollToTop();

            if (buyPanel == true)
            {
                if (_firstBuyItem != null)
                {
                    _runtimeInputHandler.SetFirstSelected(_firstBuyItem.BuyButton.gameObject);
                }
            }
            else
            {
                if (_firstSellItem != null)
                {
                    _runtimeInputHandler.SetFirstSelected(_firstSellItem.BuyButton.gameObject);
                }
            }
        }

        /// <summary>
        /// Passed to the shop panel as its show toggle. It has no body, so the toggle does nothing
        /// on show.
        /// </summary>
        private void Show()
        {
        }

        private void Hide()
        {
        }

		/// <summary>
		/// Links an availability to the row presenter built for it. IsBuy tells the buy row from
		/// the sell row when an availability has both.
		/// </summary>
		public class ShopItem
        {
            public Availability Availability { get; set; }
            public IAvailabilityPresenter Presenter { get; set; }
            public bool IsBuy { get; set; }
        }
	}
}

/*
 * Shows a shop panel with its name, description and currency, switching between buy and sell views
 * with two buttons or the UI submit input. It shows a footer only while a gamepad is active and
 * eases the item list toward the selected row. Initialize can be called repeatedly, but the
 * gamepad and submit subscriptions are added only on the first call. The WhenUpdate subscription
 * is added on each call. All subscriptions collect in _disposables until Dispose. Auto-scroll is
 * on when a gamepad was active at StorePanel time, or for a while after keyboard vertical
 * navigation, through a coroutine.
 */
using Candlelight.UI;
using DG.Tweening;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Sirenix.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    public class ShopPresenter : PanelPresenter, IShopPresenter
    {
        public HyperText Title;
        public HyperText Description;
        public HyperText CurrencyText;
        public Button BuyButton;
        public Button SellButton;
        public Button CloseButton;
        public RectTransform AvailabilityContainer;
        public ChromelessScrollRect ScrollRect;
        public RectTransform FooterContainer;
        public RectTransform AvailabilityTable;

        [Inject] private IGameState _gameState;
        [Inject] private IPlayerInput _playerInput;

        /// <summary>
        /// Set after the first Initialize so later calls skip the one-time subscriptions.
        /// </summary>
        private bool _hasBeenSetup;
        /// <summary>
        /// Current view for the submit toggle, reset to buy on each Initialize.
        /// </summary>
        private bool _buy;
        private Action _buyButtonToggle;
        private Action _sellButtonToggle;
        private IList<IDisposable> _disposables;

        private RectTransform _panelRect;
        private ScrollRect _scrollRect;
        private float _itemHeight;
        private bool _heightStored;
        private bool _beginScrollCheck;
        /// <summary>
        /// Cleared in Dispose so ToggleFooter stops touching the footer.
        /// </summary>
        private bool _isOpen;
        private List<IAvailabilityPresenter> _itemButtons;

        private bool _shouldAutoScroll;
        private const float LERP_TIME = 0.06f;

        private int _currBtnIndex;
        private float _verticalPosition;

        RectTransform IShopPresenter.FooterContainer { get => FooterContainer; set => FooterContainer = value; }
        RectTransform IShopPresenter.AvailabilitiesContainer => AvailabilityContainer;
        ChromelessScrollRect IShopPresenter.ScrollRect => ScrollRect;
        IObservable<Unit> IShopPresenter.OnCloseClick => CloseButton.OnClickAsObservable();

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Shops/Shop";
            }
        }

        /// <summary>
        /// Seconds of pending keyboard-scroll time. EnableKeyboardControls sets it and
        /// EnabledUIControls consumes it.
        /// </summary>
        private const float COOLDOWN = 2.0f;
        private float _cooldown;
        /// <summary>
        /// Vertical input with a magnitude at or below this is ignored. For example, 0.1 is ignored
        /// and -0.4 is accepted.
        /// </summary>
        private const float Deadzone = 0.25f;

        public void Initialize(Shop shop, int currency, Action onBuyClick, Action onSellClick)
        {
            // Created lazily so repeated Initialize calls keep adding to the same list.
            if (_disposables == null)
                _disposables = new List<IDisposable>();

            Title.text = shop.Name;
            Description.text = shop.Description;
            BuyButton.SetOnClick(onBuyClick);
            SellButton.SetOnClick(onSellClick);

            // The panel opens on the buy view, so Buy is disabled and Sell is enabled.
            SetPanelButtonVisibility(true);

            FooterContainer.gameObject.SetActive(_gameState.GamepadActive.Value);

            if (!_hasBeenSetup)
            {
                // Subscribe to this chain only once, so that we don't add additional subscriptions
                _disposables.Add(_gameState.GamepadActive.Where(x => x == true).Subscribe(y => ToggleFooter()));
                _disposables.Add(_gameState.GamepadActive.Where(x => x == false).Subscribe(y => ToggleFooter()));
                _disposables.Add(_playerInput.WhenKeyDown.
                    Where(x => x.Option == ControlOption.UISubmit).
                    Subscribe(y => TogglePanels()));
            }

            _hasBeenSetup = true;
            _buy = true;
            _buyButtonToggle = onBuyClick;
            _sellButtonToggle = onSellClick;
            // Keyboard navigation is checked on every input update, independent of the one-time
            // setup above.
            _disposables.Add(_playerInput.WhenUpdate.Subscribe(EnableKeyboardControls));

            // Resets per-open state so a reused panel starts fresh.
            _heightStored = false;
            _beginScrollCheck = false;
            _isOpen = true;

            UpdateCurrency(currency);
        }

        private void TogglePanels()
        {
            // Submit is ignored while the chart is open.
            if (_gameState.InChart)
                return;

            // Flips first, then calls the matching handler. From buy, one submit calls the sell
            // handler.
            _buy = !_buy;
            if (_buy)
                _buyButtonToggle();
            else
                _sellButtonToggle();
        }

        private void ToggleFooter()
        {
            if (_isOpen)
                 FooterContainer.gameObject.SetActive(_gameState.GamepadActive.Value);
        }

        public void UpdateCurrency(int currency)
        {
            CurrencyText.text = "<b>金镑:</b> <quad class=\"currency\">" + currency + "\n";
        }

        public override void Dispose()
        {
            // Cleared before disposing subscriptions and destroying the object.
            _isOpen = false;
            _disposables.ForEach(x => x.Dispose());
            Destroy(gameObject);
        }

        /// <summary>
        /// Only the button for the panel not being viewed can be clicked.
        /// </summary>
        public void SetPanelButtonVisibility(bool viewingBuyPanel)
        {
            BuyButton.interactable = !viewingBuyPanel;
            SellButton.interactable = viewingBuyPanel;
        }

        public override bool HasSecondary
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This needs to be called whenever we change the content we're viewing, such as shifting from a store to player list
        /// </summary>
        /// <param name="items"></param>
        public void StorePanel(List<IAvailabilityPresenter> items)
        {
            _itemButtons = (items.Where(x => !x.Equals(null)).ToList());
            // Uses the index kept from earlier selection. Index 2 among 5 active rows gives a
            // target of 1 - 2/4 = 0.5.
            _verticalPosition = 1 - (float)_currBtnIndex / (_itemButtons.Count(x => x.Trans.gameObject.activeSelf) - 1);
            // Gamepad state is sampled here. Keyboard navigation can later switch auto-scroll on
            // through the coroutine.
            _shouldAutoScroll = _gameState.GamepadActive.Value;
        }

        void Update()
        {
            if (!_shouldAutoScroll)
                return;

            // Same easing as the shipyard list. Only active rows count, and a single row pins the
            // target to the top (1).
            var toCheck = _itemButtons.Where(x => x.Trans.gameObject.activeSelf).ToList();
            var currentAvailabilityPresenter = toCheck.FirstOrDefault(x => x.CurrentlySelected);
            if (currentAvailabilityPresenter != null)
            {
                var currentElement = toCheck.IndexOf(currentAvailabilityPresenter);
                _currBtnIndex = Mathf.Clamp(currentElement, 0, (toCheck.Count - 1));
                _verticalPosition = toCheck.Count > 1 ? 1 - (float)_currBtnIndex / (toCheck.Count - 1) : 1f;

                ScrollRect.verticalNormalizedPosition = Mathf.Lerp(ScrollRect.verticalNormalizedPosition, _verticalPosition, (Time.unscaledDeltaTime / LERP_TIME));
            }
        }

        /// <summary>
        /// Vertical input beyond the deadzone either starts EnabledUIControls, when the cooldown is
        /// zero or less, or resets a positive cooldown back to COOLDOWN.
        /// </summary>
        private void EnableKeyboardControls(ControlVelocity controlVelocity)
        {
            // Check our trade panel list only if we're not using a controller
            if (_gameState.GamepadActive.Value)
                return;

            if (controlVelocity.Option == ControlOption.UINavigationVertical)
            {
                if (controlVelocity.Velocity < -Deadzone || controlVelocity.Velocity > Deadzone)
                {
                    if (_cooldown <= 0)
                    {
                        _cooldown = COOLDOWN;
                        StartCoroutine(EnabledUIControls());
                    }
                    else
                        _cooldown = COOLDOWN;
                }
            }
        }

        /// <summary>
        /// Each pass turns auto-scroll on, clears the cooldown and waits one second of scaled time.
        /// If the cooldown is still zero when a wait ends, the loop exits and auto-scroll is
        /// switched off.
        /// </summary>
        private IEnumerator EnabledUIControls()
        {
            while (_cooldown > 0)
            {
                _shouldAutoScroll = true;
                _cooldown = 0;
                yield return new WaitForSeconds(1f);
            }
            _shouldAutoScroll = false;
        }
    }
}

/*
 * Shows one row of a trade list: the item's name, icon and signed price, and how many the player
 * owns. Its buy/sell, more and less buttons are wired to actions supplied by the caller. The
 * chosen quantity is stored only in the QuantityOfItems text: AlterQuantity reads and rewrites it,
 * and UpdateCost multiplies the base price by it. Update records each frame whether the buy button
 * or the icon holds UI focus, and the shop reads that through CurrentlySelected to scroll to the
 * row.
 */
using Candlelight.UI;
using DG.Tweening;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    public class AvailabilityPresenter : Presenter, IAvailabilityPresenter
    {
        /// <summary>
        /// Rich-text currency icon placed after a "- " sign for buying or a "+ " sign for selling.
        /// A buy cost of 30 renders as "- " + QUAD + "30".
        /// </summary>
        private const string QUAD = "<quad class=\"currency\"> ";

        [Inject] private IPlayerInput _playerInput;
        [Inject] private IGameState _gameState;

        private IDisposable _disposable;

        private Action _onClickAction;

        public HyperText Title;
        public Text ButtonText;
        public Text QuantityOfItems;
        public Text QuantityPlayerOwnsText;
        public GameObject Quantity;
        public GameObject IconContainer;
        public Button Button;
        public Button MoreButton;
        public Button LessButton;
        public Button IconButton;
        public HyperText Cost;
        public Image Icon;

        private bool _currentlySelected;
        public SelectedObjGlowBehaviour GlowScript;
        public SelectedObjGlowBehaviour BuyGlowScript;


        /// <summary>
        /// Recomputed every frame in Update from the event system's current selection.
        /// </summary>
        bool IAvailabilityPresenter.CurrentlySelected => _currentlySelected;

        Button IAvailabilityPresenter.BuyButton { get => Button; set => Button = value; }
        Button IAvailabilityPresenter.IconButton { get => IconButton; set => IconButton = value; }


        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Shops/Availability";
            }
        }

        /// <summary>
        /// The buy flag picks both the button label and the price source: Cost when buying,
        /// SellPrice when selling.
        /// </summary>
        public void Initialize(Availability availability, bool buy, Action onClick, Action increaseItem, Action decreaseItem, int playerOwnsQuantity, int playersInitialWealth, bool buttonInteractable)
        {
            Title.text = availability.Quality.Name;
            ButtonText.text = buy ? "Buy" : "Sell";
            var charQuad = buy ? "- " + QUAD : "+ " + QUAD;
            Cost.text = charQuad + (buy ? availability.Cost : availability.SellPrice);
            Icon.sprite = ImageHelper.GetIcon(availability.Quality.Image, IconSize.Small);
            Button.SetOnClick(onClick);
            MoreButton.SetOnClick(increaseItem);
            LessButton.SetOnClick(decreaseItem);
            
            SetBuySellButtonInteractability(buttonInteractable);

            // An owned count of zero hides the whole owned-quantity group instead of showing 0.
            if (playerOwnsQuantity > 0)
                QuantityPlayerOwnsText.text = playerOwnsQuantity.ToString();
            else
                Quantity.SetActive(false);

            // If we're using a controller, we need to anchor the tooltip so it will always appear to the left,
            // as appearing following the mouse's position will place it off screen
            if (_gameState.GamepadActive.Value)
                Tooltip.Bind(IconContainer, availability.Quality.Name, TooltipHelper.GetTooltipDescription(availability.Quality), 2);
            else
                Tooltip.Bind(IconContainer, availability.Quality.Name, TooltipHelper.GetTooltipDescription(availability.Quality));

            // Both the icon and the buy button get an adjuster, so a controller can change the
            // quantity while either one holds focus.
            IconButton.gameObject.AddComponent<ControllerQuantityAdjuster>().Init(null, increaseItem, decreaseItem, _playerInput, true);
            Button.gameObject.AddComponent<ControllerQuantityAdjuster>().Init(null, increaseItem, decreaseItem, _playerInput, true);

            // Kept for ProcessClick, which invokes it only while the buy button is interactable.
            _onClickAction = onClick;
            GlowScript.Init(false);
            BuyGlowScript.Init(false);
        }

        private void ProcessClick()
        {
            if (Button.interactable)
                _onClickAction();
        }

        void Update()
        {
            // When nothing is selected this is null, neither comparison matches, and the row reads
            // as unselected.
            var currentButton = EventSystem.current.currentSelectedGameObject;
            if (currentButton == Button.gameObject || currentButton == IconButton.gameObject)
                _currentlySelected = true;
            else
                _currentlySelected = false;
        }

        /// <summary>
        /// Fills the same visible fields as Initialize from separate values. It does not add
        /// controller adjusters, store the click action, set up the glow scripts or use the
        /// gamepad-anchored tooltip.
        /// </summary>
        public void InitializeBargainOrProspect(bool buy, int cost, int sellprice, Quality quality, Action onClick, Action increaseItem, Action decreaseItem, int playerOwnsQuantity, int playersInitialWealth, bool buttonInteractable)
        {
            Title.text = quality.Name;
            ButtonText.text = buy ? "Buy" : "Sell";
            var charQuad = buy ? "- " + QUAD : "+ " + QUAD;
            Cost.text = charQuad + (buy ? cost : sellprice);
            Icon.sprite = ImageHelper.GetIcon(quality.Image, IconSize.Small);
            Button.SetOnClick(onClick);
            MoreButton.SetOnClick(increaseItem);
            LessButton.SetOnClick(decreaseItem);

            SetBuySellButtonInteractability(buttonInteractable);

            if (playerOwnsQuantity > 0)
                QuantityPlayerOwnsText.text = playerOwnsQuantity.ToString();
            else
                Quantity.SetActive(false);

            Tooltip.Bind(IconContainer, quality.Name, TooltipHelper.GetTooltipDescription(quality));
        }

        /// <summary>
        /// The row stays visible only when its kind matches the current mode. For example, a sell
        /// row (isBuyItem false) is hidden while the player is buying.
        /// </summary>
        public void SetToBuy(bool playerIsBuying, bool isBuyItem)
        {
            SetActive(isBuyItem == playerIsBuying);
        }

        public string ReturnCost()
        {
            return Cost.text;
        }

        /// <summary>
        /// Requires QuantityOfItems to hold an integer, because Int32.Parse throws on empty or
        /// non-numeric text. With a base price of 12, quantity "3" and selling, the text becomes "+
        /// " + QUAD + "36".
        /// </summary>
        public void UpdateCost(bool buy, int basePrice)
        {
            var charQuad = buy ? "- " + QUAD : "+ " + QUAD;
            Cost.text = charQuad + (basePrice * Int32.Parse(QuantityOfItems.text));
        }

        /// <summary>
        /// Rows that are not active and enabled are left untouched.
        /// </summary>
        public void UpdateQuantityIfActive(int newAmount, bool buy)
        {
            if (isActiveAndEnabled)
            {
                Quantity.SetActive(newAmount > 0);
                if (Quantity.activeSelf)
                    QuantityPlayerOwnsText.text = newAmount.ToString();
                if (!buy)
                {
                    // When selling, the button is enabled only if the player owns at least the
                    // chosen quantity. Owning 2 with 3 chosen disables it, and owning 0 always
                    // disables it.
                    if (newAmount == 0)
                    {
                        Button.interactable = false;
                    }
                    else
                        Button.interactable = newAmount >= ReturnQuantity();
                }
            }
        }

        public void SetBuySellButtonInteractability(bool active)
        {
            Button.interactable = active;
        }

        /// <summary>
        /// Inactive rows ignore the call. Decreasing from exactly 1 returns without change.
        /// Otherwise the step is applied and the cost refreshed, so a quantity of 2 increased by 1
        /// becomes "3" with the cost recalculated.
        /// </summary>
        public void AlterQuantity(int increaseValue, bool increase, int basePrice, bool buy, int playersCurrentWealth)
        {

            if (isActiveAndEnabled)
            {
                var qty = ReturnQuantity();

                if (qty == 1 && !increase) return;
                if (increase)
                    qty += increaseValue;
                else
                    qty -= increaseValue;
                QuantityOfItems.text = qty.ToString();
                UpdateCost(buy, basePrice);
            }
        }

        public int ReturnQuantity()
        {
            // An empty quantity text counts as zero rather than throwing.
            int playerQuantity = string.IsNullOrEmpty(QuantityOfItems.text) ? 0 : Int32.Parse(QuantityOfItems.text);

            return playerQuantity;
        }

        public override void Dispose()
        {
            Destroy(gameObject);
        }
    }
}

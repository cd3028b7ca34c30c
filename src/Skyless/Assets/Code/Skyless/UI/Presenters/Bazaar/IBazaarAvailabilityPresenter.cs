/*
 * Presenter for one buyable or sellable bazaar row. It is set up with buy and sell prices, a
 * Quality, three click actions and the player's owned quantity. Quantity and button
 * interactability can then be changed, and the buttons and icon are exposed.
 */
using System;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public interface IBazaarAvailabilityPresenter : IPresenter
    {
        /// <summary>
        /// Takes separate cost and sellprice values, an Action each for the main click and the
        /// quantity changes, and starting interactability.
        /// </summary>
        void InitializeBargainOrProspect(bool buy, int cost, int sellprice, Quality quality, Action onClick, Action increaseItem, Action decreaseItem, int playerOwnsQuantity, bool buttonInteractable);
        void SetToBuy(bool playerIsBuying, bool isBuyItem);
        /// <summary>
        /// Alters quantity using the base price, the direction and the player's current wealth
        /// together.
        /// </summary>
        void AlterQuantity(int increaseValue, bool increase, int basePrice, bool buy, int playersCurrentWealth);
        int ReturnQuantity();
        void UpdateQuantityIfActive(int newAmount, bool buy);
        void SetBuySellButtonInteractability(bool active);
        CanvasGroup CanvasGroup { get; }
        Button MoreButton { get; set; }
        Button LessButton { get; set; }
        Button BuyButton { get; set; }
        GameObject QualityIcon { get; set; }
    }
}

/*
 * Declares one shop row. It is set up either from an Availability or, through
 * InitializeBargainOrProspect, from an explicit cost, sell price and Quality. Both setups take the
 * buy flag, click and increase/decrease callbacks, the quantity the player owns and the player's
 * starting wealth. After setup the quantity changes through AlterQuantity and
 * UpdateQuantityIfActive and is read back with ReturnQuantity.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Core;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    public interface IAvailabilityPresenter : IPresenter
    {
        /// <summary>
        /// buttonInteractable defaults to true here, but InitializeBargainOrProspect requires it to
        /// be passed explicitly.
        /// </summary>
        void Initialize(Availability availability, bool buy, Action onClick, Action increaseItem, Action decreaseItem, int playerOwnsQuantity, int playersInitialWealth, bool buttonInteractable = true);

        void InitializeBargainOrProspect(bool buy, int cost, int sellprice, Quality quality, Action onClick,
            Action increaseItem, Action decreaseItem, int playerOwnsQuantity, int playersInitialWealth, bool buttonInteractable);

        void SetToBuy(bool playerIsBuying, bool isBuyItem);

        /// <summary>
        /// Takes the base price and the player's current wealth, so a caller must supply up-to-date
        /// wealth each time the quantity changes.
        /// </summary>
        void AlterQuantity(int increaseValue, bool increase, int basePrice, bool buy, int playersCurrentWealth);

        int ReturnQuantity();

        void UpdateQuantityIfActive(int newAmount, bool buy);

        void SetBuySellButtonInteractability(bool active);

        Button BuyButton { get; set; }

        Button IconButton { get; set; }

        bool CurrentlySelected { get; }
    }
}

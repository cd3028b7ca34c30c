/*
 * Declares the shipyard panel. Initialize takes a Shop and the player's currency, and
 * UpdateCurrency refreshes the currency later. The created ship entries and their scroll rect are
 * handed back through StorePanel.
 */
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public interface IShipyardPresenter : IPanelPresenter
    {
        void StorePanel(List<IShipAvailabilityPresenter> items, ChromelessScrollRect scrollRect);

        void Initialize(Shop shop, int currency);

        void UpdateCurrency(int currency);
    }
}

/*
 * Declares the shop panel. Initialize takes the Shop, the player's currency and callbacks for the
 * buy and sell buttons, and SetPanelButtonVisibility switches on whether the buy panel is in view.
 * The view exposes its availabilities container, a settable footer, a ChromelessScrollRect and a
 * close-click stream. Created rows are handed back through StorePanel.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Core;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    public interface IShopPresenter : IPanelPresenter
    {
        void Initialize(Shop shop, int currency, Action onBuyClick, Action onSellClick);

        void SetPanelButtonVisibility(bool viewingBuyPanel);

        void UpdateCurrency(int currency);

        IObservable<Unit> OnCloseClick { get; }

        RectTransform AvailabilitiesContainer { get; }

        ChromelessScrollRect ScrollRect { get; }

        RectTransform FooterContainer { get; set; }

        void StorePanel(List<IAvailabilityPresenter> items);
    }
}

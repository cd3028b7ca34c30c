/*
 * Shop controller contract: initialising, displaying a given Shop, disposing its presenter,
 * redrawing and updating currency only when open, index switching, and storing an index button.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IShopController : IController
    {
        void InitController();
        void DisplayShop(Shop shop);
        void DisposePresenter();
        void RedrawShopIfOpen();
        void ProcessIndexSwitching();
        void UpdateCurrencyIfOpen();
        void StoreIndexButton(GameObject indexBtn);
    }
}

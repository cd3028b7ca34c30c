/*
 * Shipyard controller contract: initialising, displaying a given Shop, disposing its presenter,
 * index switching, and storing an index button.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IShipyardController : IController
    {
        void DisplayShipyard(Shop shop);
        void InitController();
        void DisposePresenter();
        void ProcessIndexSwitching();
        void StoreIndexButton(GameObject indexBtn);
    }
}

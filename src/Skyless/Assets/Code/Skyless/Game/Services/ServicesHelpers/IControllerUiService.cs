using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services.ServicesHelpers
{
    /// <summary>
    /// Keeps the controller navigation button and the back action the gamepad's back button fires.
    /// </summary>
    public interface IControllerUiService
    {
        void StoreNavButton(GameObject navButton);
        void StoreBackAction(Action backAction);
        void FireBackAction();
    }
}

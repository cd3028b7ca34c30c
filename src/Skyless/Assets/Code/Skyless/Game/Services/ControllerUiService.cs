/*
 * Keeps the most recent navigation button object and back callback handed to it, each store
 * replacing the last; FireBackAction runs the stored callback and does nothing if none is stored.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Services.ServicesHelpers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class ControllerUiService : IControllerUiService
    {

        private GameObject _uiNavButton;
        private Action _backAction;

        public ControllerUiService()
        {
              
        }

        public void StoreNavButton(GameObject navButton)
        {
            _uiNavButton = navButton;
        }

        public void StoreBackAction(Action backAction)
        {
            _backAction = backAction;
        }
        
        public void FireBackAction()
        {
            _backAction?.Invoke();
        }

    }
}

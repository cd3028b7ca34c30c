/*
 * Base presenter contract. A presenter has a prefab path and a RectTransform. It can be activated
 * or destroyed, and it is disposable. Activation handling is tied to a button.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPresenter : IDisposable
    {
        string PrefabPath { get; }
        void SetActive(bool active);
        void Destroy();
        void HandleActivation(Button randomBtn);
        /// <summary>
        /// This overload adds the character creation presenter alongside the button.
        /// </summary>
        void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres);
        RectTransform Trans { get; }
    }
}

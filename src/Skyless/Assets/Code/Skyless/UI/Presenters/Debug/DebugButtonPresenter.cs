/*
 * Shows a debug button. Its label is read and written through ButtonText, its clicks are exposed
 * as an observable, and its interactable state can be toggled.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    internal class DebugButtonPresenter : Presenter, IDebugButtonPresenter
    {
        public Button Button;
        public Text ButtonTextInspector;

        public string ButtonText
        {
            get { return ButtonTextInspector.text; }
            set { ButtonTextInspector.text = value; }
        }

        public override string PrefabPath => "Prefabs/UI/Views/Debug/DebugButton";
        
        IObservable<Unit> IDebugButtonPresenter.WhenClickButton => Button.OnClickAsObservable();

        public void SetInteractable(bool interactable)
        {
            Button.interactable = interactable;
        }

        /// <summary>
        /// Runs the base disposal first, then destroys the GameObject; Unity carries out the
        /// destroy at the end of the current frame.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}

using System;
using Candlelight.UI;
using Rewired;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    /// <summary>
    /// The controls screen: the keyboard, mouse and controller bindings, and Done to go back.
    /// </summary>
    public class ControlsPresenter : Presenter, IControlsPresenter
    {
        public HyperText Title;
        public Button DoneButton;
        public GameObject KeyboardBindings;
        public GameObject MouseBindings;
        public GameObject ControllerBindings;

        private Action _backFromControls;
        private bool _hasController;

        Button IControlsPresenter.DoneButton => DoneButton;

        public override string PrefabPath => "Prefabs/UI/Views/TitleScreen/Controls";

        public void Init(string title, Action backFromControls)
        {
            Title.text = title;
            _backFromControls = backFromControls;
            DoneButton.onClick.AddListener(OnClickDone);
            StoreControllers();
        }

        /// <summary>
        /// Uses the given objects as the three lists of bindings.
        /// </summary>
        public void SetUniqueKeybindings(GameObject keyboardParent, GameObject mouseParent, GameObject controllerParent)
        {
            KeyboardBindings = keyboardParent;
            MouseBindings = mouseParent;
            ControllerBindings = controllerParent;
            ControllerBindings.SetActive(_hasController);
        }

        /// <summary>
        /// The controller list shows only while a joystick is connected.
        /// </summary>
        public void StoreControllers()
        {
            _hasController = ReInput.controllers.joystickCount > 0;
            ControllerBindings.SetActive(_hasController);
        }

        public void OnClickDone()
        {
            BackFromControls();
            Destroy();
        }

        public void BackFromControls()
        {
            if (_backFromControls != null)
            {
                _backFromControls();
            }
        }
    }
}

/*
 * Shows a HUD notice of how many storylets are available and hides it at zero. UpdateNumber is the
 * main entry: it ignores unchanged counts, hides on zero, and otherwise shows the object and
 * rewrites its text. _currentlyDisplayed records whether Show or Hide last took effect, and both
 * calls return early when the flag already matches. Show also registers the object as the input
 * handler's left object.
 */
using System;
using Zenject;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class NotifierPresenter : Presenter, INotifierPresenter
    {
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;

        public Text StoryletsAvailableText;

        private int _currentNumber;
        private bool _currentlyDisplayed;
        private Button _button;

        public NotifierPresenter()
        {
        }

        private void Awake()
        {
            // The notice starts inactive until a later call activates it.
            gameObject.SetActive(false);
            _button = gameObject.GetComponent<Button>();
        }

        /// <summary>
        /// HideNotifierUIObject and ShowNotifierUIObject change only activity, not
        /// _currentlyDisplayed, so a later Show or Hide still decides by the old flag.
        /// </summary>
        public void HideNotifierUIObject()
        {
            gameObject.SetActive(false);
        }

        public void ShowNotifierUIObject()
        {
            gameObject.SetActive(true);
        }

        public void UpdateNumber(int count)
        {
            // _currentNumber starts at 0, so a first call with 0 returns here and the notice stays
            // hidden.
            if (_currentNumber == count) return;
            _currentNumber = count;

            if (_currentNumber == 0)
            {
                Hide();
                return;
            }

            if (_currentlyDisplayed == false)
            {
                Show();
            }
            UpdateText(_currentNumber);
        }

        public void Show()
        {
            if (_currentlyDisplayed == true)
            {
                return;
            }

            // With no storylets counted, Show does nothing, so calling it before UpdateNumber
            // leaves the notice hidden.
            if (_currentNumber > 0)
            {
                gameObject.SetActive(true);
                _currentlyDisplayed = true;
                _runtimeInputHandler.SetLeftObj(gameObject);
            }
        }

        public void Hide()
        {
            if (_currentlyDisplayed == false)
            {
                return;
            }

            gameObject.SetActive(false);
            _currentlyDisplayed = false;
        }

        private void UpdateText(int storyletsAvailable)
        {
            gameObject.SetActive(true);

            // Counts above one take the plural: 3 gives "3 storylets available", while 1 gives "1
            // storylet available".
            if (storyletsAvailable > 1)
            {
                StoryletsAvailableText.text = storyletsAvailable + " storylets available";
            }
            else
            {
                StoryletsAvailableText.text = storyletsAvailable + " storylet available";
            }
        }


        public void SetOnClick(Action action)
        {
            _button.SetOnClick(action);
        }

        public bool Disabled
        {
            // Disabled is the inverse of the button's interactable flag.
            get { return _button.interactable == false; }
            set { _button.interactable = !value; }
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/Notifier"; } }
    }
}

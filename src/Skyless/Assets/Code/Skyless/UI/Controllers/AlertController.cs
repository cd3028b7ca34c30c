/*
 * Builds modal alerts from two presenter factories. Open creates a message presenter under the
 * director's modal layer, optionally fades it in, and sets the game state's InModal flag.
 * AddButton adds each button and subscribes its click to close the alert. The public methods
 * choose the buttons and hand gamepad selection to the runtime input handler. Every button click
 * goes through Close, which clears InModal, closes the presenter and notifies the input handler,
 * so each opened alert has a path that releases the modal state.
 */
using System;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Modal alerts in the director's modal layer: a message with a close button, or with an action button
    /// beside it. The alert holds the selection and the modal flag until it is closed.
    /// </summary>
    public class AlertController : IAlertController
    {
        private readonly IPresenterFactory<IEquipmentMessagePresenter> _messageFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGameState _gameState;
        private readonly IUIDirector _director;

        public AlertController(IPresenterFactory<IEquipmentMessagePresenter> messageFactory,
            IPresenterFactory<IMenuButtonPresenter> buttonFactory, IRuntimeInputHandler runtimeInputHandler,
            IGameState gameState, IUIDirector director)
        {
            _messageFactory = messageFactory;
            _buttonFactory = buttonFactory;
            _runtimeInputHandler = runtimeInputHandler;
            _gameState = gameState;
            _director = director;
        }

        public void Basic(string title, string message)
        {
            // There is no fade and a single button with no action, so this alert ends on Close
            // alone.
            var alert = Open(title, message, false);
            var close = AddButton(alert, "Close", null);
            // Gamepad focus starts on the close button, since it is the only one.
            _runtimeInputHandler.AlertBoxSelection(close.Button.gameObject);
        }

        public void WithTwoButtons(string title, string message, string buttonMessage, Action buttonAction,
            string closeButton, bool withFade)
        {
            var alert = Open(title, message, withFade);
            var action = AddButton(alert, buttonMessage, buttonAction);
            var close = AddButton(alert, closeButton, null);
            // The two buttons are linked for left and right navigation. The action button gets the
            // first selection, so confirming straight away runs the action.
            _runtimeInputHandler.MapHorizontalNavigation(action.Button, close.Button);
            _runtimeInputHandler.AlertBoxSelection(action.Button.gameObject);
        }

        public void WithTwoButtonsNoFade(string title, string message, string buttonMessage, Action buttonAction,
            string closeButton)
        {
            WithTwoButtons(title, message, buttonMessage, buttonAction, closeButton, false);
        }

        private IEquipmentMessagePresenter Open(string title, string message, bool withFade)
        {
            var alert = _messageFactory.Create(_director.Modal, string.Empty);
            alert.Init(title, message);
            if (withFade)
            {
                // The fade runs on a CanvasGroup, which is added when the view has none. Alpha
                // starts at 0 and DOTween raises it to 1 over FadeTimes.Fast.
                var group = alert.Trans.GetComponent<CanvasGroup>();
                if (group == null)
                {
                    group = alert.Trans.gameObject.AddComponent<CanvasGroup>();
                }
                group.alpha = 0f;
                group.DOFade(1f, FadeTimes.Fast);
            }
            // This is set on every open, and only Close clears it.
            _gameState.InModal = true;
            return alert;
        }

        /// <summary>
        /// Every button closes the alert; a button with an action runs it once the alert is gone.
        /// </summary>
        private IMenuButtonPresenter AddButton(IEquipmentMessagePresenter alert, string text, Action action)
        {
            var button = _buttonFactory.Create(alert.ButtonContainer(), string.Empty);
            button.ButtonText = text;
            // Close runs before the action. An action that opens another alert therefore sets
            // InModal and the selection again after this alert has cleared them, instead of having
            // them cleared underneath it.
            button.WhenClickButton.Subscribe(x =>
            {
                Close(alert);
                if (action != null)
                {
                    action.Invoke();
                }
            });
            return button;
        }

        private void Close(IEquipmentMessagePresenter alert)
        {
            // The flag is cleared first, then the view is closed, then the input handler is told
            // the alert is gone.
            _gameState.InModal = false;
            alert.Close();
            _runtimeInputHandler.AlertBoxClosed();
        }
    }
}

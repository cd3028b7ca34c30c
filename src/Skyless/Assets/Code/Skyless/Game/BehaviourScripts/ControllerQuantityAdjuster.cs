using System;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.Game.BehaviourScripts
{
    /// <summary>
    /// Lets the gamepad change a trade quantity: while the watched object has focus, the right tab
    /// raises it and the left tab lowers it, the same as the on-screen more and less buttons.
    /// </summary>
    public class ControllerQuantityAdjuster : MonoBehaviour
    {
        private const float REPEAT_DELAY = 0.4f;
        private const float REPEAT_INTERVAL = 0.1f;

        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private GameObject _watched;
        private Action _increase;
        private Action _decrease;
        private bool _repeatWhileHeld;
        private float _heldFor;
        private float _sinceStep;

        /// <summary>
        /// watched is the object that must have focus (null: this object). With repeatWhileHeld a
        /// held tab keeps stepping after a short delay; otherwise each press steps once.
        /// </summary>
        public void Init(GameObject watched, Action increase, Action decrease, IPlayerInput playerInput, bool repeatWhileHeld)
        {
            _disposables.Clear();
            _watched = watched != null ? watched : gameObject;
            _increase = increase;
            _decrease = decrease;
            _repeatWhileHeld = repeatWhileHeld;
            _disposables.Add(playerInput.WhenKeyDown.Where(IsTab).Subscribe(x =>
            {
                _heldFor = 0f;
                _sinceStep = 0f;
                Step(x.Option);
            }));
            _disposables.Add(playerInput.WhenKeyHeld.Where(IsTab).Subscribe(Held));
        }

        private static bool IsTab(ControlVelocity input)
        {
            return input.Option == ControlOption.UITabRight || input.Option == ControlOption.UITabLeft;
        }

        private void Held(ControlVelocity input)
        {
            if (!_repeatWhileHeld)
            {
                return;
            }
            _heldFor += input.DeltaTime;
            _sinceStep += input.DeltaTime;
            if (_heldFor >= REPEAT_DELAY && _sinceStep >= REPEAT_INTERVAL)
            {
                _sinceStep = 0f;
                Step(input.Option);
            }
        }

        private void Step(ControlOption option)
        {
            if (this == null || !isActiveAndEnabled || EventSystem.current == null
                || EventSystem.current.currentSelectedGameObject != _watched)
            {
                return;
            }
            var action = option == ControlOption.UITabRight ? _increase : _decrease;
            if (action != null)
            {
                action();
            }
        }

        private void OnDestroy()
        {
            _disposables.Dispose();
        }
    }
}

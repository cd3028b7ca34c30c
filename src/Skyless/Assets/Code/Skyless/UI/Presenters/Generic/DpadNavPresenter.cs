/*
 * Sets two hint texts, then keeps the view's active state in step with the game state's
 * GamepadActive stream. Each subscription is held until ClearDisposables runs or the view is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UniRx;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Shown only while a gamepad is in use.
    /// </summary>
    public class DpadNavPresenter : Presenter, IDpadNavPresenter
    {
        /// <summary>
        /// Filled by Zenject injection, so Init can only be called after injection has happened.
        /// </summary>
        [Inject]
        private IGameState _gameState;

        public HyperText UpDownText;
        public HyperText LeftRightText;

        /// <summary>
        /// Each Init adds one subscription here, so calling Init twice before ClearDisposables
        /// keeps both subscriptions alive.
        /// </summary>
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public override string PrefabPath => "Prefabs/UI/Views/Generic/DpadNav";

        public void Init(string upDownText, string leftRightText)
        {
            UpDownText.text = upDownText;
            LeftRightText.text = leftRightText;
            // The subscription switches this whole GameObject, so the hint appears and vanishes
            // whenever GamepadActive changes.
            _disposables.Add(_gameState.GamepadActive.Subscribe(active => gameObject.SetActive(active)));
        }

        public void ClearDisposables()
        {
            _disposables.ForEach(x => x.Dispose());
            _disposables.Clear();
        }

        /// <summary>
        /// Disposing first stops the stream from calling SetActive on an object that is being
        /// destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            ClearDisposables();
            base.OnDestroy();
        }
    }
}

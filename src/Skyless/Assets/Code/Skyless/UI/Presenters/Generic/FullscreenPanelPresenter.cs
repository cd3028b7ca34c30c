using System;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Screen-covering panel whose CanvasGroup fades from 0 to 1 on Awake and back to 0 before it
    /// is destroyed. Both fades are DOTween tweens on unscaled time. A fade-in callback registered
    /// too early is stored and run when the fade-in ends; one registered later runs at once.
    /// </summary>
    public class FullscreenPanelPresenter : Presenter, IFullscreenPanelPresenter
    {
        /// <summary>
        /// Used for both the fade-in and the fade-out, in seconds.
        /// </summary>
        public const float FadeTime = 0.5f;

        public CanvasGroup CanvasGroup;
        public RectTransform FullscreenContainer;

        private Action _fadeInCallback;
        private bool _fadedIn;

        RectTransform IFullscreenPanelPresenter.FullscreenContainer => FullscreenContainer;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/FullscreenPanel";

        private void Awake()
        {
            CanvasGroup.alpha = 0f;
            // SetUpdate(true) runs the tween on unscaled time, so the fade still plays while
            // Time.timeScale is 0.
            CanvasGroup.DOFade(1f, FadeTime).SetUpdate(true).OnComplete(FadedIn);
        }

        public void SetFadeInCallback(Action callback)
        {
            if (_fadedIn)
            {
                callback();
            }
            else
            {
                // A later call made before the fade-in ends replaces this callback; only the last
                // one is kept.
                _fadeInCallback = callback;
            }
        }

        /// <summary>
        /// The callback runs when the panel is fully faded out, just before it is destroyed.
        /// </summary>
        public void FadeAndDestroy(Action callback)
        {
            CanvasGroup.DOFade(0f, FadeTime).SetUpdate(true).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
                Destroy();
            });
        }

        private void FadedIn()
        {
            _fadedIn = true;
            // The field is cleared before the call, so the callback runs once. If it calls
            // SetFadeInCallback again, that new callback runs at once because _fadedIn is already
            // set.
            var callback = _fadeInCallback;
            _fadeInCallback = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}

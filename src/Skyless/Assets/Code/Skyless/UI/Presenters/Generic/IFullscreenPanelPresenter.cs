using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// A screen-covering panel that fades in, holds other views, and fades out before it goes.
    /// </summary>
    public interface IFullscreenPanelPresenter : IPresenter
    {
        RectTransform FullscreenContainer { get; }
        /// <summary>
        /// The callback runs once the panel has faded in (at once if it already has).
        /// </summary>
        void SetFadeInCallback(Action callback);
        void FadeAndDestroy(Action callback);
    }
}

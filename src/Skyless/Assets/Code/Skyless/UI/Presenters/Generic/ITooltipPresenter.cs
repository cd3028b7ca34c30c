using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The one tooltip view the Tooltip binder shows for whatever is hovered.
    /// </summary>
    public interface ITooltipPresenter : IPresenter
    {
        void Show(Sprite image, string title, string body);
        void Show(string title, string body);
        /// <summary>
        /// The body is read from getContent when shown.
        /// </summary>
        void Show(string title, Func<string> getContent);
        void Hide();
        void ShowTooltipUIObject();
        void HideTooltipUIObject();
        /// <summary>
        /// Drops any open tooltip as the pause menu comes up.
        /// </summary>
        void PauseMenuOpened();
    }
}

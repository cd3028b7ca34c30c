using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// A titled menu screen that buttons and fields are added to.
    /// </summary>
    public interface IGenericMenu : IPresenter
    {
        RectTransform ButtonContainer { get; }
        /// <summary>
        /// withBackground darkens what lies behind the menu (the options screens).
        /// </summary>
        void Init(string title, bool withBackground = false);
    }
}

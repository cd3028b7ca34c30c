using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    /// <summary>
    /// A labelled on/off toggle whose changes go to a callback.
    /// </summary>
    public interface IToggleField : IPresenter
    {
        Selectable ToggleSelectable { get; }
        void Init(string label, bool isOn, Action<bool> onChange);
        /// <summary>
        /// Shows another state without calling back.
        /// </summary>
        void SetToggle(bool isOn);
    }
}

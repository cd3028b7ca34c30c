using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    /// <summary>
    /// A labelled dropdown whose chosen index goes to a callback.
    /// </summary>
    public interface IDropdownField : IPresenter
    {
        Selectable DropdownSelectable { get; }
        GameObject Dropdown { get; }
        void Init(string label, string[] values, int currentIndex, Action<int> onChange);
        /// <summary>
        /// Shows another value without calling back.
        /// </summary>
        void UpdateValueIndex(int index);
    }
}

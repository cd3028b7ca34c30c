/*
 * Contract for a labelled field that steps through string values with left and right buttons and
 * reports the chosen index through a UnityAction<int>.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public interface ICyclerField : IPresenter
    {
        Button LeftSelectedObject { get; }
        Button RightSelectedObject { get; }
        void Init(string label, string[] values, int currentIndex, UnityEngine.Events.UnityAction<int> changeCallback);
        void UpdateValueIndex(int newIndex);
    }
}

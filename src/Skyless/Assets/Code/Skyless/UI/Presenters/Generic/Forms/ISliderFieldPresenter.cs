using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    /// <summary>
    /// A labelled slider whose changes go to a callback.
    /// </summary>
    public interface ISliderFieldPresenter : IPresenter
    {
        Selectable SliderProperty { get; }
        GameObject Slider { get; }
        void Init(string label, float min, float max, float value, Action<float> onChange);
        /// <summary>
        /// Moves the upper bound and the value without calling back.
        /// </summary>
        void UpdateSlider(float max, float value);
    }
}

/*
 * Labelled Unity slider with a text showing its value to two decimals. Init sets the range and
 * start value silently. After that, user moves refresh the text and then call onChange, while
 * UpdateSlider changes the maximum and value without calling back.
 */
using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public class SliderFieldPresenter : Presenter, ISliderFieldPresenter
    {
        public HyperText Label;
        public Slider Slider;
        public HyperText ValueText;

        Selectable ISliderFieldPresenter.SliderProperty => Slider;
        GameObject ISliderFieldPresenter.Slider => Slider.gameObject;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Forms/SliderField";

        public void Init(string label, float min, float max, float value, Action<float> onChange)
        {
            Label.text = label;
            Slider.minValue = min;
            Slider.maxValue = max;
            Slider.SetValueWithoutNotify(value);
            // Reads Slider.value rather than value because the slider clamps to its range; for
            // example, min 0, max 1 and value 1.5 shows 1.00.
            ShowValue(Slider.value);
            Slider.onValueChanged.AddListener(x =>
            {
                // The text is refreshed before onChange runs, so the callback already sees the
                // updated label.
                ShowValue(x);
                onChange(x);
            });
        }

        /// <summary>
        /// minValue is left alone; lowering max below the current value clamps the value, and the
        /// text shows the clamped number.
        /// </summary>
        public void UpdateSlider(float max, float value)
        {
            Slider.maxValue = max;
            Slider.SetValueWithoutNotify(value);
            ShowValue(Slider.value);
        }

        private void ShowValue(float value)
        {
            // Formats with two decimals in the current culture, so 0.5 shows as 0.50 and 1.234 as
            // 1.23.
            ValueText.text = value.ToString("0.00");
        }
    }
}

/*
 * Labelled Unity toggle. Init sets the starting state silently and then forwards later user
 * changes to onChange, while SetToggle changes the state without calling back.
 */
using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public class ToggleField : Presenter, IToggleField
    {
        public HyperText Label;
        public Toggle Toggle;

        Selectable IToggleField.ToggleSelectable => Toggle;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Forms/ToggleField";

        public void Init(string label, bool isOn, Action<bool> onChange)
        {
            Label.text = label;
            // The state is set without notify and before the listener exists, so setup never calls
            // onChange.
            Toggle.SetIsOnWithoutNotify(isOn);
            Toggle.onValueChanged.AddListener(x => onChange(x));
        }

        public void SetToggle(bool isOn)
        {
            Toggle.SetIsOnWithoutNotify(isOn);
        }
    }
}

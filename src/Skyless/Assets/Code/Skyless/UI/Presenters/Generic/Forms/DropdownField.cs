/*
 * Labelled Unity dropdown. Init replaces the options with the given strings, shows the start index
 * silently, then forwards each later user choice to onChange.
 */
using System;
using System.Linq;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public class DropdownField : Presenter, IDropdownField
    {
        public HyperText Label;
        public Dropdown Dropdown;

        Selectable IDropdownField.DropdownSelectable => Dropdown;
        GameObject IDropdownField.Dropdown => Dropdown.gameObject;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Forms/DropdownField";

        public void Init(string label, string[] values, int currentIndex, Action<int> onChange)
        {
            Label.text = label;
            // Clearing first means a second Init replaces the option list instead of adding to it.
            Dropdown.ClearOptions();
            Dropdown.AddOptions(values.ToList());
            // Setting the index without notify, and before the listener is added, keeps onChange
            // from firing during setup.
            Dropdown.SetValueWithoutNotify(currentIndex);
            // Init only adds listeners, so each further Init adds another call to onChange for
            // every change.
            Dropdown.onValueChanged.AddListener(x => onChange(x));
        }

        public void UpdateValueIndex(int index)
        {
            Dropdown.SetValueWithoutNotify(index);
        }
    }
}

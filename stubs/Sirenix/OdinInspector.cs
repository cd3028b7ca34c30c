// Stand-in for Odin Inspector (Sirenix.OdinInspector): editor attributes that do nothing outside the editor.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    public enum TitleAlignments { Left, Centered, Right, Split }

    public enum InfoMessageType { None, Info, Warning, Error }

    /// <summary>
    /// Like the other attributes here, this one discards its constructor arguments and keeps no
    /// members (MinMaxSlider's ShowFields is the only exception), unlike Odin's attributes, which
    /// store them (the tab name here) for the inspector to draw from, so reading them back by
    /// reflection yields nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TitleGroupAttribute : Attribute
    {
        public TitleGroupAttribute(string title, string subtitle = null, TitleAlignments alignment = TitleAlignments.Left,
            bool horizontalLine = true, bool boldTitle = true, bool indent = false, float order = 0) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group, bool showLabel = true) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ButtonGroupAttribute : Attribute
    {
        public ButtonGroupAttribute(string group) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(string name) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class InlineButtonAttribute : Attribute
    {
        public InlineButtonAttribute(string action, string label = null) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, bool animate = true) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class RequiredAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class DisplayAsStringAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class InlineEditorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string memberName) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class MinMaxSliderAttribute : Attribute
    {
        /// <summary>
        /// Only showFields is kept; minValue and maxValue are dropped, unlike Odin's attribute,
        /// which also stores them as fields.
        /// </summary>
        public MinMaxSliderAttribute(float minValue, float maxValue, bool showFields = false) { ShowFields = showFields; }
        public bool ShowFields;
    }

    public struct ValueDropdownItem<T>
    {
        public string Text;
        public T Value;
        public ValueDropdownItem(string text, T value) { Text = text; Value = value; }
        public override string ToString() { return Text ?? Convert.ToString(Value); }
    }

    /// <summary>The entries a [ValueDropdown] member offers: a list of text/value pairs.</summary>
    public class ValueDropdownList<T> : List<ValueDropdownItem<T>>
    {
        public void Add(string text, T value) { Add(new ValueDropdownItem<T>(text, value)); }
    }

    /// <summary>A MonoBehaviour that Odin serializes; outside the editor a plain MonoBehaviour.</summary>
    public abstract class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }
}

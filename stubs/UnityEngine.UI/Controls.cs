// Stand-in for the Unity engine (UnityEngine.UI): toggles, sliders, scrollbars, input fields and dropdowns keep their value and fire their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool isOnValue;
        ToggleEvent changed = new ToggleEvent();

        public Graphic graphic { get; set; }
        public ToggleEvent onValueChanged { get => changed; set => changed = value; }

        /// <summary>Setting a new value fires onValueChanged, as in Unity.</summary>
        public bool isOn { get => isOnValue; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        /// <summary>
        /// Unity fades the graphic under the default Fade transition and updates a ToggleGroup,
        /// while this stub sets the alpha at once and has no group.
        /// </summary>
        void Set(bool value, bool notify)
        {
            if (isOnValue == value) return;
            isOnValue = value;
            if (graphic != null) graphic.canvasRenderer.SetAlpha(isOnValue ? 1f : 0f);
            if (notify) onValueChanged.Invoke(isOnValue);
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
        public override string ToString() { return name + " (Toggle " + (isOnValue ? "on" : "off") + (IsInteractable() ? "" : ", not interactable") + ")"; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float minValueValue, maxValueValue = 1f, valueValue;
        SliderEvent changed = new SliderEvent();

        public SliderEvent onValueChanged { get => changed; set => changed = value; }
        public float minValue { get => minValueValue; set { minValueValue = value; Set(valueValue, true); } }
        public float maxValue { get => maxValueValue; set { maxValueValue = value; Set(valueValue, true); } }

        /// <summary>Clamped to [minValue, maxValue]; a change fires onValueChanged.</summary>
        public virtual float value { get => valueValue; set => Set(value, true); }
        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        /// <summary>
        /// Unity clamps to minValue and maxValue as given and rounds when wholeNumbers is set,
        /// while this stub first orders a reversed pair and has no wholeNumbers option.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(minValueValue, maxValueValue), Mathf.Max(minValueValue, maxValueValue));
            if (valueValue == v) return;
            valueValue = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
        public override string ToString() { return name + " (Slider " + value + " in " + minValueValue + ".." + maxValueValue + ")"; }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        float valueValue;
        ScrollEvent changed = new ScrollEvent();

        public RectTransform handleRect { get; set; }
        public int numberOfSteps { get; set; }
        public ScrollEvent onValueChanged { get => changed; set => changed = value; }

        /// <summary>0..1, stepped if numberOfSteps &gt; 1; a change fires onValueChanged.</summary>
        public float value { get => Stepped(valueValue); set => Set(value, true); }
        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        float Stepped(float v) { return numberOfSteps > 1 ? Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1) : v; }
        void Set(float input, bool sendCallback)
        {
            float v = Stepped(Mathf.Clamp01(input));
            if (valueValue == v) return;
            valueValue = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 position = new Vector2(0f, 1f);
        ScrollRectEvent changed = new ScrollRectEvent();
        Scrollbar verticalBar;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get => changed; set => changed = value; }

        public Scrollbar verticalScrollbar
        {
            get => verticalBar;
            set { verticalBar = value; if (value != null) { value.SetValueWithoutNotify(position.y); value.onValueChanged.AddListener(v => verticalNormalizedPosition = v); } }
        }

        /// <summary>0..1 on each axis (y: 1 is the top); a change fires onValueChanged and moves the scrollbar.</summary>
        public Vector2 normalizedPosition
        {
            // Unity derives this position from the content and viewport bounds and raises
            // onValueChanged in LateUpdate, while this stub stores a clamped pair and fires the
            // event at once.
            get => position;
            set
            {
                var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == position) return;
                position = v;
                if (verticalBar != null) verticalBar.SetValueWithoutNotify(v.y);
                onValueChanged.Invoke(v);
            }
        }
        public float horizontalNormalizedPosition { get => position.x; set => normalizedPosition = new Vector2(value, position.y); }
        public float verticalNormalizedPosition { get => position.y; set => normalizedPosition = new Vector2(position.x, value); }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string textValue = string.Empty;
        SubmitEvent endEdit = new SubmitEvent();
        OnChangeEvent changed = new OnChangeEvent();

        public LineType lineType { get; set; }
        public int characterLimit { get; set; }
        public bool readOnly { get; set; }
        public Graphic placeholder { get; set; }
        public int caretPosition { get; set; }
        public bool isFocused { get; private set; }
        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onEndEdit { get => endEdit; set => endEdit = value; }
        public OnChangeEvent onValueChanged { get => changed; set => changed = value; }

        /// <summary>Cut to characterLimit (and validated by onValidateInput); a change fires onValueChanged.</summary>
        public string text { get => textValue; set => Set(value, true); }

        /// <summary>
        /// Unity's InputField also filters by characterValidation, such as Integer or Alphanumeric,
        /// while this stub filters only through onValidateInput.
        /// </summary>
        void Set(string input, bool sendCallback)
        {
            input = input ?? string.Empty;
            if (lineType == LineType.SingleLine) input = input.Replace("\n", "").Replace("\r", "");
            if (onValidateInput != null)
            {
                var sb = new System.Text.StringBuilder();
                foreach (char c in input) { char r = onValidateInput(sb.ToString(), sb.Length, c); if (r != '\0') sb.Append(r); }
                input = sb.ToString();
            }
            if (characterLimit > 0 && input.Length > characterLimit) input = input.Substring(0, characterLimit);
            if (textValue == input) return;
            textValue = input;
            caretPosition = Math.Min(caretPosition, input.Length);
            if (placeholder != null) placeholder.enabled = input.Length == 0;
            if (sendCallback) onValueChanged.Invoke(input);
        }

        /// <summary>
        /// Unity grants focus on the next LateUpdate after this call, while this stub makes
        /// isFocused true at once.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(textValue);
        }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (isFocused) DeactivateInputField(); else ActivateInputField(); }
        protected override void OnDisable() { isFocused = false; base.OnDisable(); }
        public override string ToString() { return name + " (InputField \"" + textValue + "\")"; }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        List<OptionData> optionList = new List<OptionData>();
        int valueValue;
        DropdownEvent changed = new DropdownEvent();

        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public bool IsExpanded { get; private set; }
        public DropdownEvent onValueChanged { get => changed; set => changed = value; }
        public List<OptionData> options { get => optionList; set { optionList = value ?? new List<OptionData>(); RefreshShownValue(); } }

        /// <summary>Clamped to the options; a change fires onValueChanged and refreshes the caption.</summary>
        public int value { get => valueValue; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        void Set(int input, bool sendCallback)
        {
            if (optionList.Count == 0) return;
            int v = Mathf.Clamp(input, 0, optionList.Count - 1);
            if (v == valueValue) return;
            valueValue = v;
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(valueValue);
        }

        public void RefreshShownValue()
        {
            var data = optionList.Count > 0 && valueValue >= 0 && valueValue < optionList.Count ? optionList[valueValue] : null;
            if (captionText != null) captionText.text = data != null ? data.text ?? "" : "";
            if (captionImage != null) { captionImage.sprite = data?.image; captionImage.enabled = data?.image != null; }
        }

        public void AddOptions(List<OptionData> options) { optionList.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { AddOptions(options.Select(o => new OptionData(o)).ToList()); }
        public void ClearOptions() { optionList.Clear(); valueValue = 0; RefreshShownValue(); }

        /// <summary>
        /// Unity's Show builds the option list from the template, while this stub changes only
        /// IsExpanded.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) IsExpanded = true; }
        public void Hide() { IsExpanded = false; }
        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }

        internal override void ResetForClone()
        {
            base.ResetForClone();
            optionList = optionList.Select(o => new OptionData(o.text, o.image)).ToList();
        }
        public override string ToString()
        {
            return name + " (Dropdown " + valueValue + " of [" + string.Join(", ", optionList.Select(o => o.text)) + "])";
        }
    }
}

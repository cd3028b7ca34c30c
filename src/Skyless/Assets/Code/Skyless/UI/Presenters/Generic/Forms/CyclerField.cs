/*
 * A left/right cycler over a fixed array of strings. Each arrow click steps the index with
 * wrap-around, invokes the change callback with the new index and shows that value on Label. Init
 * must run before any click or read. UpdateValueIndex and SetIndexByValue move the index and label
 * from code without invoking the callback, and ReturnTitle reads the current value.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using UnityEngine.EventSystems;
using Rewired.UI.ControlMapper;
using UnityEngine.Events;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public class CyclerField : Presenter, ICyclerField
    {
        [Zenject.Inject] private Game.Handlers.IRuntimeInputHandler _runtimeInputHandler;

        public HyperText Label;
        public Button LeftArrow;
        public Button RightArrow;

        private string[] _values;
        private int _valueIndex;
        private UnityEngine.Events.UnityAction<int> _action;

        Button ICyclerField.LeftSelectedObject
        {
            get { return LeftArrow; }
        }

        Button ICyclerField.RightSelectedObject
        {
            get { return RightArrow; }
        }

        /// <summary>
        /// Always starts at index 0 and shows the first value, or a fallback text when values is
        /// empty. Listeners are removed first so that repeated Init calls do not double each click.
        /// </summary>
        public void Init(string label, string[] values, int currentIndex, UnityEngine.Events.UnityAction<int> changeCallback)
        {
            _action = changeCallback;
            _valueIndex = 0;
            _values = values;
            Label.text = _values.Length > 0 ? _values[0] : "No Controllers Detected" ;
            LeftArrow.onClick.RemoveAllListeners();
            RightArrow.onClick.RemoveAllListeners();
            LeftArrow.onClick.AddListener(() => { ButtonLeft(); });
            RightArrow.onClick.AddListener(() => { ButtonRight(); });
        }


        /// <summary>
        /// Wraps past the end: with three values, index 2 steps to 0. The callback runs before the
        /// label changes.
        /// </summary>
        private void ButtonRight()
        {
            var newIndex = _valueIndex + 1;

            if (newIndex > _values.Length -1)
            {
                newIndex = 0;
            }
            _valueIndex = newIndex;

            if (_action != null)
            {
                _action(_valueIndex);
            }
            UpdateLabel();
        }

        /// <summary>
        /// Wraps below zero: with three values, index 0 steps to 2.
        /// </summary>
        private void ButtonLeft()
        {
            var newIndex = _valueIndex;

            if (_valueIndex > 0)
            {
                newIndex--;
            }else
            {
                newIndex = _values.Length - 1;
            }
            _valueIndex = newIndex;

            if (_action != null)
            {
                _action(_valueIndex);
            }
            UpdateLabel();
        }

        public string ReturnTitle()
        {
            return _values[_valueIndex];
        }

        /// <summary>
        /// Does no range check and fires no callback. Callers must keep the index within the values
        /// and update anything the callback would have updated.
        /// </summary>
        public void UpdateValueIndex(int newIndex)
        {
            _valueIndex = newIndex;
            UpdateLabel();
        }

        /// <summary>
        /// Moves to the first exact match. When nothing matches, the index and label stay
        /// unchanged.
        /// </summary>
        public void SetIndexByValue(string value)
        {
            var index = 0;
            foreach (var val in _values)
            {
                if (val == value)
                {
                    UpdateValueIndex(index);
                    return;
                }

                index++;
            }

        }

        private void UpdateLabel()
        {
            Label.text = _values[_valueIndex];
        }

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/Forms/CyclerField";
            }
        }
    }
}

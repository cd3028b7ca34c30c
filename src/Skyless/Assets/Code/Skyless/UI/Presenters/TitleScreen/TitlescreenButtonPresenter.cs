/*
 * Wraps a title menu button and merges two ways of landing on it into one stream. Event system
 * selection and the pointer entering it both push onto WhenSelectButton, while clicks come
 * straight from the Button. On Awake, the label becomes a child of the button.
 */
using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    /// <summary>
    /// A title menu button; pointing at it or selecting it with a gamepad both count as selecting.
    /// </summary>
    public class TitlescreenButtonPresenter : Presenter, ITitlescreenButtonPresenter, ISelectHandler, IPointerEnterHandler
    {
        public Button Button;
        public HyperText Text;

        /// <summary>
        /// Receives selections from both handlers; subscribers get a PointerEventData either way.
        /// </summary>
        private readonly Subject<PointerEventData> _selected = new Subject<PointerEventData>();

        public IObservable<Unit> WhenClickButton => Button.OnClickAsObservable();
        public IObservable<PointerEventData> WhenSelectButton => _selected;

        public string ButtonText
        {
            get { return Text.text; }
            set { Text.text = value; }
        }

        /// <summary>
        /// The label is the button's own text.
        /// </summary>
        private void Awake()
        {
            // The false argument keeps the label's local placement, so it sits on the button as
            // laid out in the prefab.
            Text.transform.SetParent(Button.transform, false);
        }

        public override string PrefabPath => "Prefabs/UI/Views/TitleScreen/TitlescreenButton";

        public void SetInteractable(bool interactable)
        {
            Button.interactable = interactable;
        }

        public void OnSelect(BaseEventData eventData)
        {
            // Selection brings no pointer data, so a fresh PointerEventData for the current event
            // system is pushed in its place.
            _selected.OnNext(new PointerEventData(EventSystem.current));
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The pointer's own event data is passed on unchanged.
            _selected.OnNext(eventData);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.UI): selectables (interactable state, navigation, selection) and buttons.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation : IEquatable<Navigation>
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };

        public bool Equals(Navigation o)
        {
            return mode == o.mode && selectOnUp == o.selectOnUp && selectOnDown == o.selectOnDown && selectOnLeft == o.selectOnLeft && selectOnRight == o.selectOnRight;
        }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> all = new List<Selectable>();
        bool interactableValue = true;

        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Graphic targetGraphic { get; set; }

        public bool interactable
        {
            get => interactableValue;
            set
            {
                if (interactableValue == value) return;
                interactableValue = value;
                var es = EventSystem.Existing;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        /// <summary>Interactable, and every canvas group above it allows interaction.</summary>
        public virtual bool IsInteractable() { return interactableValue && CanvasGroup.AllowsInteraction(gameObject); }

        protected override void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
        protected override void OnEnable() { if (!all.Contains(this)) all.Add(this); }
        protected override void OnDisable() { all.Remove(this); }

        public Selectable FindSelectableOnUp() { return Find(navigation.selectOnUp, Vector3.up, Navigation.Mode.Vertical); }
        public Selectable FindSelectableOnDown() { return Find(navigation.selectOnDown, Vector3.down, Navigation.Mode.Vertical); }
        public Selectable FindSelectableOnLeft() { return Find(navigation.selectOnLeft, Vector3.left, Navigation.Mode.Horizontal); }
        public Selectable FindSelectableOnRight() { return Find(navigation.selectOnRight, Vector3.right, Navigation.Mode.Horizontal); }

        Selectable Find(Selectable explicitTarget, Vector3 dir, Navigation.Mode axis)
        {
            if (navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            return (navigation.mode & axis) != 0 ? FindSelectable(dir) : null;
        }

        /// <summary>The nearest active, interactable selectable whose position lies in that direction (positions are as the code set them).</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            // Directions and distances run between transform positions here, while Unity measures
            // from points on the edges of each selectable's rect, so the chosen neighbour can
            // differ.
            dir = dir.normalized;
            var pos = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (var s in all)
            {
                if (s == this || s == null || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                var v = s.transform.position - pos;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
            }
            if (next != null && next.IsActive()) { eventData.selectedObject = next.gameObject; eventData.Use(); }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
        /// <summary>
        /// These handlers do nothing in this stub; in Unity they track pointer and selection state
        /// and run the colour, sprite or animation transition on the target graphic.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => clicked; set => clicked = value; }

        /// <summary>Fires onClick if the button is active and interactable, as a click or submit does; false if it could not be pressed.</summary>
        internal bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }
        /// <summary>
        /// Only presses; in Unity a submit also shows the pressed state briefly before returning to
        /// normal.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
        public override string ToString() { return name + " (Button" + (IsInteractable() ? "" : ", not interactable") + ")"; }
    }
}

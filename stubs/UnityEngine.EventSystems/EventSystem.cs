// Stand-in for the Unity engine (UnityEngine.EventSystems): UI behaviour base, the event system (selection) and the input module base.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }

        /// <summary>A copy made by Instantiate gets its own events: listeners added in code are not copied, as in Unity.</summary>
        internal override void ResetForClone()
        {
            base.ResetForClone();
            foreach (var f in SerializedFields.AllFields(GetType()))
                if (f.GetValue(this) is Events.UnityEventBase e) f.SetValue(this, System.Activator.CreateInstance(e.GetType(), true));
        }
    }

    /// <summary>Keeps the selected object and sends select/deselect events; the host clicks and submits through UnityEngine.UI.UIStandIn.</summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem fallback;
        GameObject selected;
        bool selecting;

        /// <summary>The enabled event system; when a scene has none, one is made on first use so that selection works.</summary>
        public static EventSystem current
        {
            get
            {
                var es = Existing;
                // Unity's EventSystem.current gives null when no system is enabled, while this
                // stub adds an object instead.
                if (es == null) es = fallback = new GameObject("EventSystem").AddComponent<EventSystem>();
                return es;
            }
            // Unity logs an error for a system it does not know and leaves current unchanged,
            // while this stub adds the value and makes it current.
            set { if (value == null) return; systems.Remove(value); systems.Add(value); }
        }

        /// <summary>The enabled event system, or null (this one never makes one).</summary>
        internal static EventSystem Existing
        {
            get
            {
                for (int i = systems.Count - 1; i >= 0; i--) if (systems[i] != null) return systems[i];
                return fallback != null ? fallback : null;
            }
        }

        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public BaseInputModule currentInputModule { get; private set; }

        public GameObject currentSelectedGameObject => selected != null ? selected : null;
        public GameObject lastSelectedGameObject { get; private set; }

        protected override void OnEnable() { current = this; }
        protected override void OnDisable() { systems.Remove(this); }
        protected override void Start()
        {
            if (firstSelectedGameObject != null && currentSelectedGameObject == null) SetSelectedGameObject(firstSelectedGameObject);
        }
        /// <summary>
        /// Unity's Update returns unless this system is current and chooses among all its input
        /// modules, while this stub runs the first module found on any enabled system.
        /// </summary>
        protected virtual void Update()
        {
            currentInputModule = GetComponent<BaseInputModule>();
            if (currentInputModule != null && currentInputModule.isActiveAndEnabled) currentInputModule.Process();
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            selecting = true;
            try
            {
                if (selected == (this.selected != null ? this.selected : null)) return;
                var old = this.selected;
                this.selected = null;
                if (old != null) ExecuteEvents.Execute(old, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                if (selected != null) { lastSelectedGameObject = selected; ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler); }
            }
            finally { selecting = false; }
        }

        public override string ToString() { return "EventSystem (selected: " + (currentSelectedGameObject != null ? currentSelectedGameObject.name : "none") + ")"; }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>() ?? EventSystem.current;
        public abstract void Process();
        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            var data = new AxisEventData(eventSystem) { moveVector = new Vector2(x, y) };
            if (new Vector2(x, y).sqrMagnitude < moveDeadZone * moveDeadZone) data.moveDir = MoveDirection.None;
            else if (Mathf.Abs(x) > Mathf.Abs(y)) data.moveDir = x > 0 ? MoveDirection.Right : MoveDirection.Left;
            else data.moveDir = y > 0 ? MoveDirection.Up : MoveDirection.Down;
            return data;
        }
        protected virtual BaseEventData GetBaseEventData() { return new BaseEventData(eventSystem); }
    }

    /// <summary>
    /// This class is empty here, while Unity's PointerInputModule holds the pointer tracking that
    /// its subclasses use.
    /// </summary>
    public abstract class PointerInputModule : BaseInputModule { }
}

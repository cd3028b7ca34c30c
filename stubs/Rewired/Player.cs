// Stand-in for Rewired (input device library): a player's action values (fed through ReInput.Feed), its input
// event delegates and the controllers and maps it owns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public partial class Player
    {
        sealed class ActionState
        {
            public float Held;
            public bool Tapped;
            public float Prev;
            public float Value => Tapped ? (Math.Abs(Held) >= 1f ? Held : 1f) : Held;
        }

        sealed class Listener
        {
            public Action<InputActionEventData> Callback;
            public UpdateLoopType UpdateLoop;
            public InputActionEventType EventType;
            public int ActionId;
        }

        readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();
        readonly List<Listener> listeners = new List<Listener>();

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            descriptiveName = name;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }
        public string name { get; }
        public string descriptiveName { get; set; }
        public ControllerHelper controllers { get; }

        ActionState State(int actionId)
        {
            if (!states.TryGetValue(actionId, out var s)) states[actionId] = s = new ActionState();
            return s;
        }

        static int Id(string actionName)
        {
            var a = ReInput.mapping.GetAction(actionName);
            if (a == null) throw new ArgumentException("Rewired: no action named '" + actionName + "'.");
            return a.id;
        }

        /// <summary>
        /// Returns only what ReInput.Feed stored through Tap or Hold, never reading the player's
        /// controllers or maps, unlike Rewired, which derives action values from the mapped
        /// controller elements; assigning controllers or maps here changes no value.
        /// </summary>
        public float GetAxis(int actionId) { return State(actionId).Value; }
        public float GetAxis(string actionName) { return GetAxis(Id(actionName)); }

        public bool GetButton(int actionId) { return GetAxis(actionId) > 0f; }
        public bool GetButtonDown(int actionId) { return GetButton(actionId) && !(State(actionId).Prev > 0f); }
        public bool GetButtonDown(string actionName) { return GetButtonDown(Id(actionName)); }
        public bool GetButtonUp(int actionId) { return !GetButton(actionId) && State(actionId).Prev > 0f; }
        public bool GetNegativeButton(int actionId) { return GetAxis(actionId) < 0f; }
        public bool GetNegativeButtonDown(int actionId) { return GetNegativeButton(actionId) && !(State(actionId).Prev < 0f); }
        public bool GetNegativeButtonDown(string actionName) { return GetNegativeButtonDown(Id(actionName)); }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType)
        {
            AddInputEventDelegate(callback, updateLoop, eventType, -1);
        }

        /// <summary>
        /// updateLoop is only copied into the event data and does not choose when the callback
        /// runs: every delegate is raised from the frame's update via RaiseEvents, unlike Rewired,
        /// which calls it in the update loop it was registered for.
        /// </summary>
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            listeners.Add(new Listener { Callback = callback, UpdateLoop = updateLoop, EventType = eventType, ActionId = actionId });
        }

        internal void Tap(int actionId) { State(actionId).Tapped = true; }
        internal void Hold(int actionId, float value) { State(actionId).Held = value; }

        /// <summary>Raises the input delegates for this frame (after the behaviours' Update).</summary>
        internal void RaiseEvents()
        {
            if (listeners.Count == 0) return;
            var ids = ReInput.mapping.Actions.Select(a => a.id).Union(states.Keys).ToList();
            foreach (var actionId in ids)
            {
                float value = GetAxis(actionId), prev = State(actionId).Prev;
                bool button = value > 0f, prevButton = prev > 0f;
                Raise(actionId, InputActionEventType.Update);
                if (button) Raise(actionId, InputActionEventType.ButtonPressed);
                if (button && !prevButton) Raise(actionId, InputActionEventType.ButtonJustPressed);
                if (!button && prevButton) Raise(actionId, InputActionEventType.ButtonJustReleased);
                Raise(actionId, value != 0f ? InputActionEventType.AxisActive : InputActionEventType.AxisInactive);
            }
        }

        void Raise(int actionId, InputActionEventType type)
        {
            foreach (var l in listeners.ToArray())
                if (l.EventType == type && (l.ActionId < 0 || l.ActionId == actionId))
                    l.Callback(new InputActionEventData(id, actionId, type, l.UpdateLoop));
        }

        /// <summary>Ends the frame: this frame's values become the previous ones and presses are released.</summary>
        internal void EndFrame()
        {
            foreach (var s in states.Values) { s.Prev = s.Value; s.Tapped = false; }
        }

        public override string ToString() { return name; }
    }
}

// Stand-in for Rewired (input device library): controllers, controller maps and their element bindings, actions and
// an in-memory user data store.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public abstract class Controller
    {
        internal Controller(int id, string name, string hardwareIdentifier)
        {
            this.id = id;
            this.name = name;
            // hardwareName is always the same as name in this stub; in Rewired the two can differ,
            // hardwareName being the name the hardware reports.
            hardwareName = name;
            this.hardwareIdentifier = hardwareIdentifier;
        }

        public int id { get; }
        public string name { get; }
        public string hardwareName { get; }
        public string hardwareIdentifier { get; }
        public abstract ControllerType type { get; }
        public override string ToString() { return name; }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id, string name, string hardwareIdentifier) : base(id, name, hardwareIdentifier) { }
        public override ControllerType type => ControllerType.Joystick;
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(0, "Keyboard", "Keyboard") { }
        public override ControllerType type => ControllerType.Keyboard;
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(0, "Mouse", "Mouse") { }
        public override ControllerType type => ControllerType.Mouse;
    }

    public class ControllerMap
    {
        static int nextId;
        readonly List<ActionElementMap> elements = new List<ActionElementMap>();

        internal ControllerMap(ControllerType controllerType, int controllerId)
        {
            id = nextId++;
            this.controllerType = controllerType;
            this.controllerId = controllerId;
        }

        public int id { get; }
        public ControllerType controllerType { get; }
        public int controllerId { get; }
        public int categoryId { get; internal set; }
        public int layoutId { get; internal set; }
        public bool enabled { get; set; } = true;
        public IEnumerable<ActionElementMap> AllMaps => elements.ToList();
        public IEnumerable<ActionElementMap> ButtonMaps => elements.Where(e => e.elementType == ControllerElementType.Button).ToList();
        public IEnumerable<ActionElementMap> AxisMaps => elements.Where(e => e.elementType == ControllerElementType.Axis).ToList();

        internal void Add(ActionElementMap element) { element.controllerMap = this; elements.Add(element); }

        internal static ControllerMap Create(ControllerType type, int controllerId)
        {
            switch (type)
            {
                case ControllerType.Joystick: return new JoystickMap(controllerId);
                case ControllerType.Keyboard: return new KeyboardMap(controllerId);
                case ControllerType.Mouse: return new MouseMap(controllerId);
                default: return new ControllerMap(type, controllerId);
            }
        }

        internal ControllerMap CopyFor(int newControllerId)
        {
            var copy = Create(controllerType, newControllerId);
            copy.categoryId = categoryId;
            copy.layoutId = layoutId;
            copy.enabled = enabled;
            foreach (var e in elements) copy.Add(e.Copy());
            return copy;
        }
    }

    public sealed class JoystickMap : ControllerMap { internal JoystickMap(int controllerId) : base(ControllerType.Joystick, controllerId) { } }
    public sealed class KeyboardMap : ControllerMap { internal KeyboardMap(int controllerId) : base(ControllerType.Keyboard, controllerId) { } }
    public sealed class MouseMap : ControllerMap { internal MouseMap(int controllerId) : base(ControllerType.Mouse, controllerId) { } }

    /// <summary>One binding in a controller map: a controller element (button or axis) to an action.</summary>
    public sealed class ActionElementMap
    {
        internal ActionElementMap(int actionId, ControllerElementType elementType, int elementIndex, string elementIdentifierName, Pole axisContribution)
        {
            this.actionId = actionId;
            this.elementType = elementType;
            this.elementIndex = elementIndex;
            this.elementIdentifierName = elementIdentifierName;
            this.axisContribution = axisContribution;
        }

        public int actionId { get; }
        public ControllerElementType elementType { get; }
        public int elementIndex { get; }
        public string elementIdentifierName { get; }
        public Pole axisContribution { get; }
        public bool enabled { get; set; } = true;
        public ControllerMap controllerMap { get; internal set; }

        internal ActionElementMap Copy()
        {
            return new ActionElementMap(actionId, elementType, elementIndex, elementIdentifierName, axisContribution) { enabled = enabled };
        }

        public override string ToString() { return elementIdentifierName; }
    }

    public sealed class InputAction
    {
        internal InputAction(int id, string name, InputActionType type)
        {
            this.id = id;
            this.name = name;
            this.type = type;
        }

        public int id { get; }
        public string name { get; }
        public InputActionType type { get; }
        public override string ToString() { return name; }
    }

    /// <summary>Saves and loads players' controller maps, here in memory.</summary>
    public class UserDataStore
    {
        readonly Dictionary<(int, ControllerType, int), List<ControllerMap>> saved = new Dictionary<(int, ControllerType, int), List<ControllerMap>>();

        /// <summary>
        /// Nothing in this stub ever adds to saved, so this always returns without changing any
        /// maps; a Rewired store such as UserDataStore_PlayerPrefs loads the maps saved earlier.
        /// </summary>
        public void LoadControllerData(int playerId, ControllerType controllerType, int controllerId)
        {
            var player = ReInput.players.GetPlayer(playerId);
            if (player == null || !saved.TryGetValue((playerId, controllerType, controllerId), out var maps)) return;
            player.controllers.maps.SetMaps(controllerType, controllerId, maps);
        }
    }
}

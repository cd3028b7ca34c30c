// Stand-in for Rewired (input device library): ReInput's players, controllers and action mapping, updated on the
// engine's frame loop, and ReInput.Feed, the stand-in's own API through which the host and tests give input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        static ReInput()
        {
            EngineLoop.OnUpdate += dt => { foreach (var p in players.Players) p.RaiseEvents(); };
            EngineLoop.OnLateUpdate += () => { foreach (var p in players.Players) p.EndFrame(); };
        }

        public static bool isReady => true;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static UserDataStore userDataStore { get; set; } = new UserDataStore();

        public sealed class PlayerHelper
        {
            readonly List<Player> list = new List<Player>();

            internal PlayerHelper() { Reset(); }

            public IList<Player> Players => list.AsReadOnly();
            public IList<Player> AllPlayers => list.AsReadOnly();
            public int playerCount => list.Count;
            public Player GetPlayer(int playerId) { return list.FirstOrDefault(p => p.id == playerId); }
            public Player GetPlayer(string name) { return list.FirstOrDefault(p => p.name == name); }

            internal Player Add(int id, string name)
            {
                var p = GetPlayer(id);
                if (p != null) return p;
                p = new Player(id, name);
                list.Add(p);
                list.Sort((a, b) => a.id.CompareTo(b.id));
                return p;
            }

            internal void Reset()
            {
                list.Clear();
                var p0 = Add(0, "Player0");
                p0.controllers.hasKeyboard = true;
                p0.controllers.hasMouse = true;
            }
        }

        public sealed class ControllerHelper
        {
            readonly List<Joystick> joysticks = new List<Joystick>();

            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public int joystickCount => joysticks.Count;
            public int controllerCount => Controllers.Count;

            public IList<Controller> Controllers
            {
                get
                {
                    var all = new List<Controller> { Keyboard, Mouse };
                    all.AddRange(joysticks);
                    return all.AsReadOnly();
                }
            }

            public Controller GetController(ControllerType controllerType, int controllerId)
            {
                return Controllers.FirstOrDefault(c => c.type == controllerType && c.id == controllerId);
            }

            internal void AddJoystick(Joystick j) { joysticks.Add(j); }
            internal void RemoveJoystick(Joystick j) { joysticks.Remove(j); j.isConnected = false; }
            internal void Reset() { joysticks.Clear(); }
        }

        public sealed class MappingHelper
        {
            readonly List<InputAction> actions = new List<InputAction>();

            public IList<InputAction> Actions => actions.AsReadOnly();
            public InputAction GetAction(int actionId) { return actions.FirstOrDefault(a => a.id == actionId); }
            public InputAction GetAction(string actionName) { return actions.FirstOrDefault(a => a.name == actionName); }
            public int GetActionId(string actionName) { return GetAction(actionName)?.id ?? -1; }

            internal InputAction Define(int id, string name, InputActionType type)
            {
                actions.RemoveAll(a => a.id == id || a.name == name);
                var a = new InputAction(id, name, type);
                actions.Add(a);
                return a;
            }

            internal void Reset() { actions.Clear(); }
        }

        /// <summary>
        /// The stand-in's input source (not part of Rewired's API): the host and tests define actions, players, joysticks
        /// and default bindings, and give input. Press holds a button down for the next frame only (GetButtonDown and
        /// GetButton are true in that frame, GetButtonUp in the frame after); SetAxis holds a value until changed
        /// (a positive value also holds the action's button).
        /// </summary>
        public static class Feed
        {
            public static InputAction DefineAction(int id, string name, InputActionType type = InputActionType.Button)
            {
                return mapping.Define(id, name, type);
            }

            public static Player AddPlayer(int id, string name) { return players.Add(id, name); }

            public static void Press(int player, string action) { PlayerOf(player).Tap(ActionId(action)); }
            public static void Press(int player, int actionId) { PlayerOf(player).Tap(actionId); }
            public static void SetAxis(int player, string action, float value) { PlayerOf(player).Hold(ActionId(action), value); }
            public static void SetAxis(int player, int actionId, float value) { PlayerOf(player).Hold(actionId, value); }

            public static Joystick AddJoystick(int id, string name, string hardwareIdentifier)
            {
                if (controllers.GetController(ControllerType.Joystick, id) != null) throw new ArgumentException("Rewired: joystick " + id + " exists.");
                var j = new Joystick(id, name, hardwareIdentifier);
                controllers.AddJoystick(j);
                return j;
            }

            public static void RemoveJoystick(int id)
            {
                if (!(controllers.GetController(ControllerType.Joystick, id) is Joystick j)) return;
                foreach (var p in players.Players) p.controllers.RemoveController(j);
                controllers.RemoveJoystick(j);
            }

            /// <summary>Binds a controller element to an action in a player's default map for that controller type.</summary>
            public static ActionElementMap Bind(int player, ControllerType controllerType, ControllerElementType elementType,
                int elementIndex, string elementName, string action, Pole axisContribution = Pole.Positive)
            {
                var element = new ActionElementMap(ActionId(action), elementType, elementIndex, elementName, axisContribution);
                PlayerOf(player).controllers.maps.AddDefaultElement(controllerType, element);
                return element;
            }

            /// <summary>Forgets every action, player (player 0 comes back with keyboard and mouse), joystick and binding.</summary>
            public static void Reset()
            {
                mapping.Reset();
                controllers.Reset();
                players.Reset();
                userDataStore = new UserDataStore();
            }

            static Player PlayerOf(int id)
            {
                return players.GetPlayer(id) ?? throw new ArgumentException("Rewired: no player " + id + ".");
            }

            static int ActionId(string action)
            {
                var a = mapping.GetAction(action);
                if (a == null) throw new ArgumentException("Rewired: no action named '" + action + "' (define it with ReInput.Feed.DefineAction).");
                return a.id;
            }
        }
    }
}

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

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static UserDataStore userDataStore { get; set; } = new UserDataStore();

        public sealed class PlayerHelper
        {
            readonly List<Player> list = new List<Player>();

            internal PlayerHelper() { Reset(); }

            public IList<Player> Players => list.AsReadOnly();
            public Player GetPlayer(int playerId) { return list.FirstOrDefault(p => p.id == playerId); }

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
            public int joystickCount => joysticks.Count;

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
        }

        public sealed class MappingHelper
        {
            readonly List<InputAction> actions = new List<InputAction>();

            public IList<InputAction> Actions => actions.AsReadOnly();
            public InputAction GetAction(int actionId) { return actions.FirstOrDefault(a => a.id == actionId); }
            public InputAction GetAction(string actionName) { return actions.FirstOrDefault(a => a.name == actionName); }

            internal InputAction Define(int id, string name, InputActionType type)
            {
                actions.RemoveAll(a => a.id == id || a.name == name);
                var a = new InputAction(id, name, type);
                actions.Add(a);
                return a;
            }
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

            public static void Press(int player, string action) { PlayerOf(player).Tap(ActionId(action)); }
            public static void SetAxis(int player, string action, float value) { PlayerOf(player).Hold(ActionId(action), value); }
            /// <summary>Lets go of every button and axis, as a new run starts with none held.</summary>
            public static void Reset() { players.Reset(); }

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

// Stand-in for Rewired (input device library): the controllers assigned to a player and its controller maps, kept in
// memory with the default maps that LoadDefaultMaps restores.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public partial class Player
    {
        /// <summary>The controllers assigned to a player, and its controller maps.</summary>
        public sealed class ControllerHelper
        {
            readonly Player player;
            readonly List<Joystick> joysticks = new List<Joystick>();

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(this);
            }

            public bool hasKeyboard { get; set; }
            public bool hasMouse { get; set; }
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public MapHelper maps { get; }

            public IEnumerable<Controller> Controllers
            {
                get
                {
                    if (hasKeyboard) yield return ReInput.controllers.Keyboard;
                    if (hasMouse) yield return ReInput.controllers.Mouse;
                    foreach (var j in joysticks) yield return j;
                }
            }

            public void AddController(ControllerType controllerType, int controllerId, bool removeFromOtherPlayers)
            {
                AddController(ReInput.controllers.GetController(controllerType, controllerId), removeFromOtherPlayers);
            }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null) { UnityEngine.Debug.LogError("Rewired: no such controller."); return; }
                if (removeFromOtherPlayers)
                    foreach (var other in ReInput.players.Players)
                        if (other != player) other.controllers.RemoveController(controller);
                if (ContainsController(controller.type, controller.id)) return;
                switch (controller)
                {
                    case Keyboard _: hasKeyboard = true; break;
                    case Mouse _: hasMouse = true; break;
                    case Joystick j: joysticks.Add(j); break;
                }
                maps.LoadDefaultMaps(controller);
            }

            public void RemoveController(Controller controller)
            {
                if (controller == null || !ContainsController(controller.type, controller.id)) return;
                switch (controller)
                {
                    case Keyboard _: hasKeyboard = false; break;
                    case Mouse _: hasMouse = false; break;
                    case Joystick j: joysticks.Remove(j); break;
                }
                maps.ClearMaps(controller.type, controller.id);
            }

            public bool ContainsController(ControllerType controllerType, int controllerId)
            {
                return Controllers.Any(c => c.type == controllerType && c.id == controllerId);
            }
        }

        /// <summary>A player's controller maps (kept in memory) and the defaults that LoadDefaultMaps restores.</summary>
        public sealed class MapHelper
        {
            readonly ControllerHelper owner;
            readonly List<ControllerMap> maps = new List<ControllerMap>();
            internal readonly Dictionary<ControllerType, ControllerMap> Defaults = new Dictionary<ControllerType, ControllerMap>();

            internal MapHelper(ControllerHelper owner) { this.owner = owner; }

            public IList<T> GetMaps<T>(int controllerId) where T : ControllerMap
            {
                return maps.OfType<T>().Where(m => m.controllerId == controllerId).ToList();
            }

            public void LoadDefaultMaps(ControllerType controllerType)
            {
                foreach (var c in owner.Controllers.Where(c => c.type == controllerType).ToList()) LoadDefaultMaps(c);
            }

            /// <summary>
            /// Restores at most one map, a copy of the template stored in Defaults for the
            /// controller's type, and leaves the controller with no maps when that type has no
            /// entry, unlike Rewired, which loads the default maps configured in its input manager
            /// data.
            /// </summary>
            internal void LoadDefaultMaps(Controller controller)
            {
                ClearMaps(controller.type, controller.id);
                if (Defaults.TryGetValue(controller.type, out var template)) maps.Add(template.CopyFor(controller.id));
            }

            public void ClearMaps(ControllerType controllerType, int controllerId)
            {
                maps.RemoveAll(m => m.controllerType == controllerType && m.controllerId == controllerId);
            }

            /// <summary>Replaces the maps of one controller (used by UserDataStore).</summary>
            internal void SetMaps(ControllerType controllerType, int controllerId, IEnumerable<ControllerMap> newMaps)
            {
                ClearMaps(controllerType, controllerId);
                maps.AddRange(newMaps.Select(m => m.CopyFor(controllerId)));
            }

            IEnumerable<ActionElementMap> ElementMaps(int actionId, bool skipDisabledMaps)
            {
                return maps.Where(m => m.enabled || !skipDisabledMaps).SelectMany(m => m.AllMaps).Where(e => e.actionId == actionId);
            }

            public IEnumerable<ActionElementMap> ButtonMapsWithAction(int actionId, bool skipDisabledMaps) { return ElementMaps(actionId, skipDisabledMaps).Where(e => e.elementType == ControllerElementType.Button).ToList(); }
            public IEnumerable<ActionElementMap> AxisMapsWithAction(int actionId, bool skipDisabledMaps) { return ElementMaps(actionId, skipDisabledMaps).Where(e => e.elementType == ControllerElementType.Axis).ToList(); }
            public ActionElementMap GetFirstButtonMapWithAction(int actionId, bool skipDisabledMaps) { return ButtonMapsWithAction(actionId, skipDisabledMaps).FirstOrDefault(); }
        }
    }
}

/*
 * Adapts a Rewired player to the game's IPlayerInput. Input events pushed by Rewired become
 * ControlVelocity values on four UniRx subjects, while GetAll and GetInput poll the current state
 * on demand. Each ControlVelocity pairs a ControlOption with an axis or button value and a frame
 * delta time. The ControlOption is made by casting the Rewired action id, so action ids must match
 * ControlOption values. The constructor fetches the player and registers every handler, so events
 * flow as soon as an instance exists, and the key-name helpers read the player's controller maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UnityEngine;
using UniRx;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;



namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
    public class RewiredPlayerInput : IPlayerInput
    {
        private readonly IUnityTime _unityTime;
        private readonly ILogger _logger;
        /// <summary>
        /// Value reported for a held button when polling, in place of an axis reading; a button
        /// that is not held reports 0.
        /// </summary>
        private const float VELOCITY_BUTTON_PRESS = 0.5f;
        /// <summary>
        /// Rewired player index that every read in this class goes through.
        /// </summary>
        private const int RE_WIRED_PLAYER_ID = 0;

        private readonly Rewired.Player _player;

        /// <summary>
        /// Each subject is created once and never completed here; the public properties expose them
        /// read-only.
        /// </summary>
        private readonly Subject<ControlVelocity> _whenUpdate;
        private readonly Subject<ControlVelocity> _whenKeyHeldDown;
        private readonly Subject<ControlVelocity> _whenKeyDown;
        private readonly Subject<ControlVelocity> _whenKeyUp;

        public RewiredPlayerInput(IUnityTime unityTime,  ILogger logger)
        {
            _unityTime = unityTime;
            _logger = logger;

            _whenUpdate = new Subject<ControlVelocity>();
            _whenKeyHeldDown = new Subject<ControlVelocity>();
            _whenKeyDown = new Subject<ControlVelocity>();
            _whenKeyUp = new Subject<ControlVelocity>();


            _player = Rewired.ReInput.players.GetPlayer(RE_WIRED_PLAYER_ID);  

            // All four handlers run in Rewired's Update loop. ButtonPressed fires on every frame a
            // button is held, and ButtonJustPressed and ButtonJustReleased fire once per
            // transition. Update fires each update for every action, so WhenUpdate also receives
            // zero axis values.
            _player.AddInputEventDelegate(OnButtonHeld, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonPressed);
            _player.AddInputEventDelegate(OnButtonPressed, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed);
            _player.AddInputEventDelegate(OnButtonReleased, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustReleased);                           
            _player.AddInputEventDelegate(OnAxisActive, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.Update);                           
        }

        private void OnAxisActive(Rewired.InputActionEventData data)
        {
            // Delta time comes from IUnityTime, so each emitted value carries the frame time it
            // was read in.
            _whenUpdate.OnNext(new ControlVelocity(data.actionId.ToOption(), data.GetAxis(), _unityTime.DeltaTime()));
        }

        private void OnButtonHeld(Rewired.InputActionEventData data)
        {
            _whenKeyHeldDown.OnNext(new ControlVelocity(data.actionId.ToOption(), data.GetAxis(),  _unityTime.DeltaTime()));
        }

        private void OnButtonPressed(Rewired.InputActionEventData data)
        {
            _whenKeyDown.OnNext(new ControlVelocity(data.actionId.ToOption(), data.GetAxis(),  _unityTime.DeltaTime()));
        }

        private void OnButtonReleased(Rewired.InputActionEventData data)
        {
            _whenKeyUp.OnNext(new ControlVelocity(data.actionId.ToOption(), data.GetAxis(),  _unityTime.DeltaTime()));
        }

        /// <summary>
        /// AsObservable hides the subject, so subscribers can listen but cannot push values.
        /// </summary>
        public IObservable<ControlVelocity> WhenUpdate => _whenUpdate.AsObservable();      

        public IObservable<ControlVelocity> WhenKeyHeld => _whenKeyHeldDown.AsObservable();

        public IObservable<ControlVelocity> WhenKeyDown => _whenKeyDown.AsObservable();
        
        public IObservable<ControlVelocity> WhenKeyUp => _whenKeyUp.AsObservable();

        /// <summary>
        /// Builds one ControlVelocity per ControlOption: axes carry their raw axis value, and
        /// buttons carry VELOCITY_BUTTON_PRESS while held and 0 otherwise. Only entries whose bool
        /// conversion is true are kept. The query is lazy, so inputs are read when the caller
        /// enumerates it, not when GetAll returns.
        /// </summary>
        public IEnumerable<ControlVelocity> GetAll()
        {
            return ControlOptionExtensions.AsEnumerable()
                .Select(x => ControlOptionExtensions.IsAxis(x)
                    ? new ControlVelocity(x, _player.GetAxis((int) x), _unityTime.DeltaTime())
                    : new ControlVelocity(x, _player.GetButton((int) x) ? VELOCITY_BUTTON_PRESS : 0f, _unityTime.DeltaTime()))
                .Where(x => (bool) x);
        }

        /// <summary>
        /// Checks the option as a button first, so a held button reports 0.5 whatever its axis
        /// reads. Otherwise an axis value such as -0.3 is returned as is, and anything within float
        /// tolerance of zero gives 0. This path reads Unity's Time.deltaTime directly rather than
        /// IUnityTime.
        /// </summary>
        public ControlVelocity GetInput(ControlOption option)
        {
            if (_player.GetButton((int) option))
            {
                return new ControlVelocity(option, VELOCITY_BUTTON_PRESS, Time.deltaTime);
            }
                
                var axisValue = _player.GetAxis((int) option);
            if (!Mathf.Approximately(axisValue, 0f))
            {
                return new ControlVelocity(option, axisValue, Time.deltaTime);
            }            

            return new ControlVelocity(option, 0f, Time.deltaTime);
        }

        /// <summary>
        /// Returns the element name from the first button map bound to the key's action, or an
        /// empty string when no button map holds that action.
        /// </summary>
        public string ReturnReadableKeyname(ControlOption key)
        {
            var action = (int) key;

            var buttonMap = _player.controllers.maps.GetFirstButtonMapWithAction(action, true);

            if (buttonMap == null) return string.Empty;
            var res = buttonMap.elementIdentifierName;
            return res;
        }

        public string ReturnSecondAxisAsReadableKeyname(ControlOption key)
        {
            var action = (int)key;

            var controllerMap = _player.controllers.maps.AxisMapsWithAction(action, true);


            return string.Empty;
        }

        /// <summary>
        /// Writes each joystick map's button and axis bindings to the Unity log, first from the
        /// ButtonMaps and AxisMaps lists and again from AllMaps split by element type, so a binding
        /// can appear twice.
        /// </summary>
        public List<string> TryControllerMaps()
        {
            var listStr = new List<string>();
            foreach (var joystick in _player.controllers.Joysticks)
            {
                var maps = _player.controllers.maps.GetMaps<Rewired.JoystickMap>(joystick.id);
                foreach (var map in maps)
                {
                    // Button
                    foreach (var element in map.ButtonMaps)
                    {
                        var res = element.elementIdentifierName;
                        Debug.Log("Res: " + res);
                        // Drops everything from the last '+' when the name contains ' +', then
                        // trims trailing spaces: 'Left Stick X +' becomes 'Left Stick X'.
                        if (res.Contains(" +"))
                        {
                            res = res.Substring(0, res.LastIndexOf("+", StringComparison.Ordinal));
                        }
                        res = res.TrimEnd();
                                            
                        Debug.Log( res
                                   + " is assigned to Button " + element.elementIndex + " with the Action "
                                   + Rewired.ReInput.mapping.GetAction(element.actionId).name);
                    }

                    // Axis
                    foreach (var element in map.AxisMaps)
                    {
                        var res = element.elementIdentifierName;
                        Debug.Log("Res: " + res);
                        if (res.Contains(" +"))
                        {
                            res = res.Substring(0, res.LastIndexOf("+", StringComparison.Ordinal));
                        }
                        res = res.TrimEnd();



                        Debug.Log(res
                                   + " is assigned to Axis " + element.elementIndex + " with the Action "
                                   + Rewired.ReInput.mapping.GetAction(element.actionId).name);
                    }

                    // All
                    foreach (var element in map.AllMaps)
                    {
                        // Only axis and button elements are logged; any other element type in
                        // AllMaps is skipped.
                        if (element.elementType == Rewired.ControllerElementType.Axis)
                        {
                            var res = element.elementIdentifierName;
                            Debug.Log("Res: " + res);
                            if (res.Contains(" +"))
                            {
                                res = res.Substring(0, res.LastIndexOf("+", StringComparison.Ordinal));
                            }
                            res = res.TrimEnd();



                            Debug.Log(res
                                       + " is assigned to Axis " + element.elementIndex + " with the Action "
                                       + Rewired.ReInput.mapping.GetAction(element.actionId).name);
                        }
                        else if (element.elementType == Rewired.ControllerElementType.Button)
                        {
                            var res = element.elementIdentifierName;
                            Debug.Log("Res: " + res);
                            if (res.Contains(" +"))
                            {
                                res = res.Substring(0, res.LastIndexOf("+", StringComparison.Ordinal));
                            }
                            res = res.TrimEnd();



                            Debug.Log(res
                                       + " is assigned to Button " + element.elementIndex + " with the Action "
                                       + Rewired.ReInput.mapping.GetAction(element.actionId).name);
                        }
                    }
                }
            }
            return listStr;
        }
    }
}

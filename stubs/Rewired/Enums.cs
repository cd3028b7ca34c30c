// Stand-in for Rewired (input device library): enums and the event data that input delegates receive.
namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }
    public enum ControllerElementType { Axis = 0, Button = 1 }
    public enum Pole { Positive = 0, Negative = 1 }
    public enum InputActionType { Axis = 0, Button = 1 }
    public enum UpdateLoopType { Update = 0, FixedUpdate = 1, OnGUI = 2 }

    /// <summary>When an input delegate fires: every frame (Update), while held, on the press/release frame, while the axis is (in)active.</summary>
    public enum InputActionEventType { Update, ButtonPressed, ButtonJustPressed, ButtonJustReleased, AxisActive, AxisInactive }

    public struct InputActionEventData
    {
        public readonly int playerId;
        public readonly int actionId;
        public readonly InputActionEventType eventType;
        public readonly UpdateLoopType updateLoop;

        internal InputActionEventData(int playerId, int actionId, InputActionEventType eventType, UpdateLoopType updateLoop)
        {
            this.playerId = playerId;
            this.actionId = actionId;
            this.eventType = eventType;
            this.updateLoop = updateLoop;
        }

        public Player player => ReInput.players.GetPlayer(playerId);
        public float GetAxis() { return player.GetAxis(actionId); }
    }
}

namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
    /// <summary>
    /// One control's input for a frame: which control, how far it is pushed (a button held counts
    /// as a fixed amount), and the frame time it was read over. It is true when the control is in
    /// use at all.
    /// </summary>
    public struct ControlVelocity
    {
        public ControlVelocity(ControlOption option, float velocity, float deltaTime)
        {
            Option = option;
            Velocity = velocity;
            DeltaTime = deltaTime;
        }

        public ControlOption Option { get; private set; }

        public float Velocity { get; private set; }

        public float DeltaTime { get; private set; }

        public static explicit operator bool(ControlVelocity controlVelocity)
        {
            return controlVelocity.Velocity != 0f;
        }
    }
}

namespace Priderel.Interfaces.Enums
{
    /// <summary>
    /// How pressing an event is: Must events are entered before anything else.
    /// </summary>
    public enum Urgency
    {
        Normal,
        High,
        Must
    }
}

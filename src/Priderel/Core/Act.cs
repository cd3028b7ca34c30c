namespace Priderel.Core
{
    /// <summary>
    /// A shared part of an event that players are invited into.
    /// </summary>
    public class Act : EntityWithName
    {
    }
}

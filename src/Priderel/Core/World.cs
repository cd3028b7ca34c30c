namespace Priderel.Core
{
    /// <summary>
    /// A world: the container of a game's content.
    /// </summary>
    public class World : EntityWithName
    {
    }
}

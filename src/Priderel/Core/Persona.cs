namespace Priderel.Core
{
    /// <summary>
    /// A non-player character of the content.
    /// </summary>
    public class Persona : EntityWithName
    {
    }
}

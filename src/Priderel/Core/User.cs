namespace Priderel.Core
{
    /// <summary>
    /// A player account.
    /// </summary>
    public class User : EntityWithName
    {
    }
}

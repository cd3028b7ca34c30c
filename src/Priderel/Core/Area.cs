namespace Priderel.Core
{
    /// <summary>
    /// A part of a setting the character can move between.
    /// </summary>
    public class Area : EntityWithName
    {
        public virtual string ImageName { get; set; }
    }
}

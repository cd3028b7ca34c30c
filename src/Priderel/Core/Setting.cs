namespace Priderel.Core
{
    /// <summary>
    /// A place a character can be in; its Exchange, if any, holds the shops found there.
    /// </summary>
    public class Setting : EntityWithName
    {
        public virtual Exchange Exchange { get; set; }
    }
}

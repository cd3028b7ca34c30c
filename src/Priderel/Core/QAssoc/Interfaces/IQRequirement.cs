namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// A quality that must be held between a least and a greatest level.
    /// </summary>
    public interface IQRequirement : IQAssoc
    {
    }
}

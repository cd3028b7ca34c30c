namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// Anything tied to one quality: a possession, a requirement, an effect.
    /// </summary>
    public interface IQAssoc
    {
        Quality AssociatedQuality { get; set; }
    }

    public interface IQAssocWithLevel : IQAssoc
    {
        int Level { get; set; }
    }
}

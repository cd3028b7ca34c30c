namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// A quality held at a level. XP counts the change points gathered towards the next level of
    /// a pyramid quality; EffectiveLevelModifier is what equipment and enhancements add on top.
    /// </summary>
    public interface IQPossession : IQAssocWithLevel
    {
        int XP { get; set; }
        int EffectiveLevelModifier { get; set; }
    }
}

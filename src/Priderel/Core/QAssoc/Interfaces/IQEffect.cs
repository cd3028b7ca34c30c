namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// A change to one quality. Level is the change (levels for a standard quality, change points
    /// for a pyramid quality); SetToExactly sets the level outright instead. The Advanced strings
    /// are expressions (see QAssocExpressionParser) that take the place of Level and SetToExactly
    /// when they are given. OnlyIfAtLeast and OnlyIfNoMoreThan limit the effect to possessors in
    /// that range. TargetLevel, when set, is a level the change moves towards and never passes.
    /// </summary>
    public interface IQEffect : IQAssocWithLevel
    {
        int? SetToExactly { get; set; }
        string ChangeByAdvanced { get; set; }
        string SetToExactlyAdvanced { get; set; }
        int? OnlyIfAtLeast { get; set; }
        int? OnlyIfNoMoreThan { get; set; }
        int? TargetLevel { get; set; }
        string CompletionMessage { get; set; }
        int GetPriority(int level);
    }

    /// <summary>
    /// An effect that can be enacted between two characters.
    /// </summary>
    public interface IQEffectBilateral : IQEffect
    {
    }

    /// <summary>
    /// A bilateral effect that, when Mirroring, moves the quality from the secondary character to
    /// the primary one.
    /// </summary>
    public interface IQEffectWithMirroring : IQEffectBilateral
    {
        bool Mirroring { get; set; }
    }

    /// <summary>
    /// A bilateral effect on a relationship-capable quality: it changes the relationship between
    /// the two characters.
    /// </summary>
    public interface IQEffectWithRelationship : IQEffectBilateral
    {
    }
}

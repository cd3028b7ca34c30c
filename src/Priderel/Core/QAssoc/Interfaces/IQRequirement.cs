namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// A quality that must be held between MinLevel and MaxLevel (either bound may be unset).
    /// </summary>
    public interface IQRequirement : IQAssoc
    {
        int? MinLevel { get; set; }
        int? MaxLevel { get; set; }
    }
}

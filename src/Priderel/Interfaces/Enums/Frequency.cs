namespace Priderel.Interfaces.Enums
{
    /// <summary>
    /// How often a deck or card turns up.
    /// </summary>
    public enum Frequency
    {
        Always,
        Frequent,
        Standard,
        Infrequent,
        Rare
    }
}

namespace Priderel.Interfaces.Enums
{
    /// <summary>
    /// A Status describes the possessor; a Thing is something possessed, counted by its level.
    /// </summary>
    public enum Nature
    {
        Unspecified,
        Status,
        Thing
    }
}

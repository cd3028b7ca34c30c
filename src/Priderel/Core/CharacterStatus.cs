namespace Priderel.Core
{
    /// <summary>
    /// Where a character's life stands.
    /// </summary>
    public enum CharacterStatus
    {
        Active,
        GameEnded,
        Retired
    }
}

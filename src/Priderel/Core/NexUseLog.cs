namespace Priderel.Core
{
    /// <summary>
    /// One recorded spend of Fate and Nex by a character.
    /// </summary>
    public class NexUseLog : Entity
    {
    }

    public enum CurrencyUsePurpose
    {
        Unspecified,
        SecondChance,
        Purchase
    }
}

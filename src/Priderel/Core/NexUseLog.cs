namespace Priderel.Core
{
    /// <summary>
    /// One recorded spend of Fate and Nex by a character.
    /// </summary>
    public class NexUseLog : Entity
    {
        public virtual Character Character { get; set; }
        public virtual int FateUsed { get; set; }
        public virtual int NexUsed { get; set; }
        public virtual CurrencyUsePurpose Purpose { get; set; }
    }

    public enum CurrencyUsePurpose
    {
        Unspecified,
        SecondChance,
        Purchase
    }
}

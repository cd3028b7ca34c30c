using System;

namespace Priderel.Core.Arbiters
{
    /// <summary>
    /// The framework's one source of random rolls. Replace Instance (e.g. with a seeded Dice) to
    /// make rolls repeatable.
    /// </summary>
    public class Dice
    {
        static Dice _instance = new Dice();

        readonly Random _random;

        public Dice() : this(new Random()) { }

        public Dice(Random random)
        {
            _random = random;
        }

        public static Dice Instance
        {
            get { return _instance; }
            set { _instance = value ?? new Dice(); }
        }

        /// <summary>
        /// A roll of one die with diceMax sides: 1 to diceMax. A die with fewer than one side
        /// rolls 0.
        /// </summary>
        public virtual int RollDice(int diceMax)
        {
            if (diceMax < 1)
                return 0;
            return _random.Next(1, diceMax + 1);
        }
    }
}

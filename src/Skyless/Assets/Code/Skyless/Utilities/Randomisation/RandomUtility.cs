/*
 * Wraps one System.Random so the game's services draw from a single sequence; passing a seeded
 * Random to the second constructor makes the draws repeatable. Several helpers turn empty or
 * inverted input into a fixed result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Skyless.Assets.Code.Skyless.Utilities.Randomisation
{
    /// <summary>
    /// The one source of random choices for the game's services. Integer ranges exclude max, float
    /// ranges include it.
    /// </summary>
    public class RandomUtility : IRandomUtility
    {
        private readonly Random _random;

        public RandomUtility() : this(new Random())
        {
        }

        public RandomUtility(Random random)
        {
            _random = random;
        }

        public T RandomTake<T>(IList<T> list)
        {
            if (list == null || list.Count == 0)
                return default(T);
            return list[_random.Next(list.Count)];
        }

        public IEnumerable<T> OrderByRandom<T>(IEnumerable<T> items)
        {
            // Each item gets one random key and is sorted by it. ToList fixes the order at the
            // call, so enumerating the result twice gives the same order.
            return items.Select(x => new KeyValuePair<int, T>(_random.Next(), x)).OrderBy(x => x.Key).Select(x => x.Value).ToList();
        }

        public T GetByRandomWeighted<T>(IEnumerable<IWeighted<T>> items) where T : class
        {
            var list = items.Where(x => x.Weight > 0).ToList();
            var total = list.Sum(x => x.Weight);
            if (total <= 0)
                return null;
            // For example, weights 2 and 3 give a total of 5 and a roll from 0 to 4. A roll of 3
            // passes the first item (3 - 2 = 1) and lands in the second.
            var roll = _random.Next(total);
            foreach (var item in list)
            {
                if (roll < item.Weight)
                    return item.Item;
                roll -= item.Weight;
            }
            return null;
        }

        public int RandomInt(int range)
        {
            return range <= 0 ? 0 : _random.Next(range);
        }

        public bool RandomBool()
        {
            return _random.Next(2) == 0;
        }

        /// <summary>
        /// 1 to 100.
        /// </summary>
        public int RandomPercent()
        {
            return _random.Next(1, 101);
        }

        public float RandomFloat()
        {
            return (float)_random.NextDouble();
        }

        public int WithinRange(int min, int max)
        {
            // Max is exclusive: (3, 5) gives 3 or 4, and (5, 5) gives 5.
            return max <= min ? min : _random.Next(min, max);
        }

        public float WithinRange(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }
}

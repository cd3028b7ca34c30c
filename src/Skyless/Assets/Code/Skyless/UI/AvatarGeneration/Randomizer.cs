/*
 * Thin wrappers over Unity's random number generator, plus a random reordering of any sequence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
    public static class Randomizer
    {
        public static float RandomFloat() => Random.value;

        /// <summary>
        /// The integer max is exclusive, so Range(0, 2) in Bool gives 0 or 1 with equal chance.
        /// </summary>
        public static int Range(int min, int max) => Random.Range(min, max);

        public static float Range(float min, float max) =>
            Random.Range(min, max);

        public static bool Bool() => Random.Range(0, 2) == 1;

        public static IEnumerable<T> OrderByRandom<T>(
            this IEnumerable<T> collection)
        {
            // Deferred like other LINQ queries, so each enumeration yields a new order.
            return collection.OrderBy(x => RandomFloat());
        }
    }
}

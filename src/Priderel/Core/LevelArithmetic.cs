using System;

namespace Priderel.Core
{
    /// <summary>
    /// The level rules of qualities: pyramid change points, standard levels, caps and target
    /// levels. Levels never fall below 0.
    /// </summary>
    internal static class LevelArithmetic
    {
        /// <summary>
        /// All the change points a pyramid possession holds: 1 + 2 + ... + level, plus xp.
        /// </summary>
        public static long PyramidPoints(int level, int xp)
        {
            return (long)level * (level + 1) / 2 + xp;
        }

        /// <summary>
        /// The level and leftover points that a number of pyramid change points makes.
        /// </summary>
        public static void FromPyramidPoints(long points, out int level, out int xp)
        {
            if (points <= 0)
            {
                level = 0;
                xp = 0;
                return;
            }
            var l = (long)Math.Floor((Math.Sqrt(8.0 * points + 1) - 1) / 2);
            // Guard against rounding at large totals.
            while (l * (l + 1) / 2 > points) l--;
            while ((l + 1) * (l + 2) / 2 <= points) l++;
            level = (int)l;
            xp = (int)(points - l * (l + 1) / 2);
        }

        /// <summary>
        /// Applies a change to a possession of q: change points for a pyramid quality, levels for
        /// a standard one. A target level, when given, is moved towards and never passed (a change
        /// away from it does nothing). Returns whether the cap held the result back.
        /// </summary>
        public static bool Change(Quality q, int level, int xp, int change, int? targetLevel, out int newLevel, out int newXp)
        {
            if (q.Pyramid)
            {
                FromPyramidPoints(PyramidPoints(level, xp) + change, out newLevel, out newXp);
            }
            else
            {
                newLevel = Math.Max(0, level + change);
                newXp = xp;
            }

            if (targetLevel.HasValue)
            {
                var target = targetLevel.Value;
                if (change > 0)
                {
                    if (level >= target) { newLevel = level; newXp = xp; }
                    else if (newLevel >= target) { newLevel = target; newXp = 0; }
                }
                else if (change < 0)
                {
                    if (level <= target) { newLevel = level; newXp = xp; }
                    else if (newLevel < target) { newLevel = target; newXp = 0; }
                }
            }

            return ApplyCap(q, ref newLevel, ref newXp);
        }

        /// <summary>
        /// Holds a level to the quality's cap; returns whether it had to.
        /// </summary>
        public static bool ApplyCap(Quality q, ref int level, ref int xp)
        {
            if (level < 0)
            {
                level = 0;
                xp = 0;
            }
            if (q.Cap.HasValue && level >= q.Cap.Value)
            {
                var capped = level > q.Cap.Value || xp > 0;
                level = Math.Max(0, q.Cap.Value);
                xp = 0;
                return capped;
            }
            return false;
        }
    }
}

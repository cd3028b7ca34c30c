/*
 * Builds the sentence shown for one quality change from a change message and its quality. A change
 * the cap blocked entirely gets only a cap notice. Things are phrased as counts and other natures
 * as levels. A cap note and the level's description are appended where they apply.
 */
using System;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
    /// <summary>
    /// The standard sentence for a quality change: counts for things, levels for statuses.
    /// </summary>
    public static class QualityChangeText
    {
        public static string Describe(IQualityChangeMessage m, Quality q)
        {
            var name = q.Name;
            // A change the cap swallowed whole, such as +2 on a quality already at its cap of 5,
            // returns only the cap notice and skips everything below.
            if (m.ForceCapped == ForceCapped.True && m.LevelChange == 0 && m.XPChange == 0)
                return name + " cannot go higher than " + m.Cap + ".";

            string text;
            // Things read as counts. For example, LevelChange -3 with LevelAfter 4 gives "You've
            // lost 3 x name (new total 4)."
            if (q.Nature == Nature.Thing)
            {
                if (m.IsSetToExactly)
                    text = "You now have " + m.LevelAfter + " x " + name + ".";
                else if (m.LevelChange > 0)
                    text = "You've gained " + m.LevelChange + " x " + name + " (new total " + m.LevelAfter + ").";
                else
                    text = "You've lost " + Math.Abs(m.LevelChange) + " x " + name + " (new total " + m.LevelAfter + ").";
            }
            else if (m.IsSetToExactly)
                text = m.LevelAfter > 0 ? name + " is now " + m.LevelAfter + "." : name + " is gone.";
            else if (m.LevelChange > 0)
                text = name + " has increased to " + m.LevelAfter + "!";
            else if (m.LevelChange < 0)
                text = m.LevelAfter > 0 ? name + " has dropped to " + m.LevelAfter + "." : name + " is gone.";
            else
                text = m.XPChange > 0 ? name + " is increasing..." : name + " is dropping...";

            if (m.ForceCapped == ForceCapped.True)
                text += " It cannot go higher than " + m.Cap + ".";

            var description = q.QualityLevelDescription(m.LevelAfter);
            // The level text is added only when the level itself changed, so a change of points
            // alone adds no description.
            if (!string.IsNullOrEmpty(description) && m.LevelChange != 0)
                text += " " + description;
            return text;
        }
    }
}

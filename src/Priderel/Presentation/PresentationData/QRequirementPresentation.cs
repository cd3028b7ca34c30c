/*
 * Builds the view of one quality requirement for a choice. The constructor copies the required
 * quality's id, name, image and nature, works out whether a given character fails the requirement,
 * and composes a tooltip from Describe. When a character is given, the tooltip also gets that
 * character's effective level. Describe picks its wording from the requirement's optional minimum
 * and maximum, with separate phrasing for Thing qualities.
 */
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// One quality requirement as shown on a choice: its icon, what it asks for and whether the
    /// character falls short (IsLocked).
    /// </summary>
    public class QRequirementPresentation
    {
        public QRequirementPresentation(BaseQRequirement requirement, Character character)
        {
            var quality = requirement.AssociatedQuality;
            QualityId = quality.Id;
            Name = quality.Name;
            ImageName = quality.Image;
            Nature = quality.Nature;
            // A null character never locks the requirement, so a presentation built without a
            // character shows it as open.
            IsLocked = character != null && !requirement.SatifiesRequirements(character);
            Tooltip = Describe(requirement, quality);
            // The suffix shows the effective level, so a character at 4 facing a minimum of 5
            // reads "You need Name at least 5 (you have 4)".
            if (character != null)
                Tooltip += " (you have " + character.GetEffectiveQualityLevel(quality.Id) + ")";
        }

        public int QualityId { get; set; }
        public string Name { get; set; }
        public string ImageName { get; set; }
        public Nature Nature { get; set; }
        public bool IsLocked { get; set; }
        public string Tooltip { get; set; }

        static string Describe(BaseQRequirement requirement, Quality quality)
        {
            var name = quality.Name;
            var min = requirement.MinLevel;
            var max = requirement.MaxLevel;
            if (quality.Nature == Nature.Thing)
            {
                // A maximum of zero or less wins over any minimum: min 1 with max 0 still reads
                // "You must not have any".
                if (max.HasValue && max.Value <= 0)
                    return "You must not have any " + name;
                if (min.HasValue && max.HasValue)
                    return "You need between " + min + " and " + max + " x " + name;
                if (min.HasValue)
                    return "You need " + min + " x " + name;
                if (max.HasValue)
                    return "You must have no more than " + max + " x " + name;
                return "You need " + name;
            }
            // Equal bounds read as exact, so min 3 and max 3 give "exactly 3". For a Thing the
            // same bounds were already handled above and read "between 3 and 3 x".
            if (min.HasValue && max.HasValue)
                return min.Value == max.Value
                    ? "You need " + name + " exactly " + min
                    : "You need " + name + " between " + min + " and " + max;
            if (min.HasValue)
                return "You need " + name + " at least " + min;
            if (max.HasValue)
                return "You need " + name + " no higher than " + max;
            return "You need " + name;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Priderel.Core.QAssoc;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
    /// <summary>
    /// A quality: anything a character can possess at a level, from a stat to a thing in the
    /// hold. A pyramid quality climbs by change points: going from level L to L + 1 takes L + 1
    /// points, so level 3 holds 6 points in all. A standard quality changes level directly. Cap,
    /// when set, is the highest level it can reach.
    /// </summary>
    public class Quality : EntityWithName
    {
        public Quality()
        {
            Enhancements = new List<QEnhancement>();
            LevelDescriptions = new Dictionary<int, string>();
        }

        public virtual string Description { get; set; }

        public virtual string Image { get; set; }

        public virtual Category Category { get; set; }

        public virtual Nature Nature { get; set; }

        public virtual bool Pyramid { get; set; }

        public virtual int? Cap { get; set; }

        public virtual bool RelationshipCapable { get; set; }

        public virtual string Tag { get; set; }

        /// <summary>
        /// For equipment: the slot quality this item is equipped into.
        /// </summary>
        public virtual Quality AssignToSlot { get; set; }

        /// <summary>
        /// The storylet this quality opens when it is used (0 for none).
        /// </summary>
        public virtual int UsableStoryId { get; set; }

        /// <summary>
        /// What possessing (or equipping) this quality adds to other qualities' effective levels.
        /// </summary>
        public virtual IList<QEnhancement> Enhancements { get; set; }

        /// <summary>
        /// Percent chance of success in a challenge when the possessor's level equals the
        /// difficulty; 0 means the usual 60.
        /// </summary>
        public virtual int DifficultyScaler { get; set; }

        /// <summary>
        /// Texts for levels: a level reads the text of the highest key at or below it.
        /// </summary>
        public virtual Dictionary<int, string> LevelDescriptions { get; set; }

        [JsonIgnore]
        public virtual string EnhancementsDescription
        {
            get
            {
                if (Enhancements == null)
                    return string.Empty;
                return string.Join(", ", Enhancements
                    .Where(x => x.AssociatedQuality != null && x.Level != 0)
                    .Select(x => (x.Level > 0 ? "+" : "") + x.Level + " " + x.AssociatedQuality.Name)
                    .ToArray());
            }
        }

        /// <summary>
        /// The description for a level, or null when none applies.
        /// </summary>
        public virtual string QualityLevelDescription(int level)
        {
            if (LevelDescriptions == null)
                return null;
            var keys = LevelDescriptions.Keys.Where(k => k <= level).ToList();
            return keys.Count == 0 ? null : LevelDescriptions[keys.Max()];
        }
    }
}

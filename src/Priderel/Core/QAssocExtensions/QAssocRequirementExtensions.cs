using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocRequirementExtensions
    {
        /// <summary>
        /// Open when every requirement is met (so an empty list is always open).
        /// </summary>
        public static bool OpenFor(this IEnumerable<BaseQRequirement> requirements, IPossessesQualities possessor)
        {
            return requirements.All(x => x.SatifiesRequirements(possessor));
        }

        /// <summary>
        /// Requires q between the levels given; a list holds one requirement per quality id, so
        /// a second call for the same quality replaces its levels.
        /// </summary>
        public static void RequireQuality(this IList<BaseQRequirement> requirements, Quality q, int? minLevel, int? maxLevel)
        {
            var existing = requirements.FirstOrDefault(x => x.AssociatedQuality != null && x.AssociatedQuality.Id == q.Id);
            if (existing == null)
            {
                requirements.Add(new BaseQRequirement { AssociatedQuality = q, MinLevel = minLevel, MaxLevel = maxLevel });
                return;
            }
            existing.AssociatedQuality = q;
            existing.MinLevel = minLevel;
            existing.MaxLevel = maxLevel;
        }

        public static void RemoveQualityRequirement(this IList<BaseQRequirement> requirements, Quality q)
        {
            foreach (var requirement in requirements.Where(x => x.AssociatedQuality != null && x.AssociatedQuality.Id == q.Id).ToList())
                requirements.Remove(requirement);
        }
    }
}

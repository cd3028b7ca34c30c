using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocEffectExtensions
    {
        /// <summary>
        /// Whether the possessor's effective level of the effect's quality lies within the
        /// effect's OnlyIfAtLeast / OnlyIfNoMoreThan range (unset bounds do not limit).
        /// </summary>
        public static bool PossessorSatisfiesQualityRanges(this IQEffect qEffect, IPossessesQualities possessor)
        {
            var level = possessor.GetEffectiveQualityLevel(qEffect.AssociatedQuality);
            if (qEffect.OnlyIfAtLeast.HasValue && level < qEffect.OnlyIfAtLeast.Value)
                return false;
            if (qEffect.OnlyIfNoMoreThan.HasValue && level > qEffect.OnlyIfNoMoreThan.Value)
                return false;
            return true;
        }

        /// <summary>
        /// As above, for callers that gather a result as they go; the check itself leaves the
        /// result as it is.
        /// </summary>
        public static bool PossessorSatisfiesQualityRanges(this IQEffect qEffect, IPossessesQualities possessor, ref CoreResultInfo result)
        {
            return qEffect.PossessorSatisfiesQualityRanges(possessor);
        }
    }
}

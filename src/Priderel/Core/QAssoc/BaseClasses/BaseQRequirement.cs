using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc.BaseClasses
{
    /// <summary>
    /// Requires the associated quality's effective level to be at least MinLevel and at most
    /// MaxLevel; an unset bound does not limit. The quality is matched by id, so a requirement
    /// may carry a quality that holds nothing but its id.
    /// </summary>
    public class BaseQRequirement : BaseQAssoc, IQRequirement
    {
        public virtual int? MinLevel { get; set; }

        public virtual int? MaxLevel { get; set; }

        public virtual bool SatifiesRequirements(IPossessesQualities possessor)
        {
            var level = possessor.GetEffectiveQualityLevel(AssociatedQuality.Id);
            if (MinLevel.HasValue && level < MinLevel.Value)
                return false;
            if (MaxLevel.HasValue && level > MaxLevel.Value)
                return false;
            return true;
        }
    }
}

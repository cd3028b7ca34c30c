using System.Collections.Generic;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.Interfaces
{
    /// <summary>
    /// Something that is open only to possessors meeting its quality requirements.
    /// </summary>
    public interface IRequiresQualities
    {
        IEnumerable<BaseQRequirement> QualitiesRequired { get; }
        void AddQualityRequired(Quality q, int? minLevel, int? maxLevel);
        void RemoveQualityRequired(Quality q);
        bool OpenFor(IPossessesQualities c);
    }
}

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
        bool OpenFor(IPossessesQualities c);
    }
}

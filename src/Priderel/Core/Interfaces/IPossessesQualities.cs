using System.Collections.Generic;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Interfaces
{
    /// <summary>
    /// Something that holds qualities at levels: a character, or anything requirements and
    /// effects can be checked and enacted against. A quality not possessed counts as level 0.
    /// </summary>
    public interface IPossessesQualities
    {
        IEnumerable<IQPossession> QualitiesPossessed { get; }

        int GetEffectiveQualityLevel(int qualityId);
        int GetEffectiveQualityLevel(Quality quality);
        int GetUnmodifiedQualityLevel(int qualityId);

        /// <summary>
        /// Applies the effect and returns the message describing the change (null when the effect
        /// does not apply or changes nothing).
        /// </summary>
        ICoreMessage EnactQEffect(IQEffect qEffect);
    }
}

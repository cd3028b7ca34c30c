/*
 * Ordinary quality change message; everything comes from QualityChangeMessage, which builds the
 * PossessionChange and copies its values.
 */
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result.QualityChangeMessages;

namespace Priderel.Core.Result.QualityChangeMessages
{
    public class StandardQualityChangeMessage : QualityChangeMessage
    {
        public StandardQualityChangeMessage(IQPossession before, IQPossession after, IQEffect qEffect)
            : base(before, after, qEffect)
        { }
    }
}

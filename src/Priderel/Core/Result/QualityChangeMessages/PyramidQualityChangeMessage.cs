/*
 * A QualityChangeMessage that adds nothing; the base constructor computes and copies every change
 * value.
 */
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
    public class PyramidQualityChangeMessage : QualityChangeMessage
    {
        public PyramidQualityChangeMessage(IQPossession before, IQPossession after, IQEffect qEffect)
            : base(before, after, qEffect)
        { }
    }
}

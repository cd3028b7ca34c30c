/*
 * Quality change message that marks itself as an exact set by turning IsSetToExactly on after the
 * base constructor.
 */
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
    public class QualityExplicitlySetMessage : QualityChangeMessage
    {
        public QualityExplicitlySetMessage(IQPossession before, IQPossession after, IQEffect qEffect) : base(before, after, qEffect)
        {
            IsSetToExactly = true;
        }
    }
}

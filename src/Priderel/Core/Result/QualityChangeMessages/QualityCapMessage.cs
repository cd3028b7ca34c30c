/*
 * Quality change message with no added behaviour; ForceCapped and Cap keep their base defaults
 * unless set afterwards.
 */
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result.QualityChangeMessages;

namespace Priderel.Core.Result.QualityChangeMessages
{
    public class QualityCapMessage : QualityChangeMessage
    {
        public QualityCapMessage(IQPossession before, IQPossession after, IQEffect qEffect)
            : base(before, after, qEffect)
        { }
    }

}

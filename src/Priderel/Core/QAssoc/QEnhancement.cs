/*
 * Adds no members of its own; all of its behaviour comes from BaseQAssocWithLevel.
 */
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
    public class QEnhancement : BaseQAssocWithLevel
    {
        public QEnhancement()
        {
        }
    }
}

/*
 * Base classes that link a stored entity to one quality, with or without a level.
 */
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc.BaseClasses
{
    public class BaseQAssoc : Entity, IQAssoc
    {
        public virtual Quality AssociatedQuality { get; set; }
    }

    public class BaseQAssocWithLevel : BaseQAssoc, IQAssocWithLevel
    {
        public virtual int Level { get; set; }
    }
}

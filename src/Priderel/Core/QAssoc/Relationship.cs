/*
 * A level-carrying association from a Subject character to an Object character, built on
 * BaseQAssoc.
 */
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc
{
    public class Relationship : BaseQAssoc, IQAssocWithLevel
    {
        #region IQAssoc Members (IQPossession, IQRequirement, IQEffect)
        public virtual int Level { get; set; }
        public virtual Character Subject { get; set; }
        /// <summary>
        /// Its Name becomes ObjectName in relationship change messages.
        /// </summary>
        public virtual Character Object { get; set; }
        #endregion
    }
}

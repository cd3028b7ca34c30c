/*
 * Describes a limited offer of a quality at a price, and tests whether a possessor may take it
 * against its requirement list.
 */
using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;

namespace Priderel.Core
{
    /// <summary>
    /// A limited offer: Stock of Offer at Price each.
    /// </summary>
    public class Bargain : EntityWithName
    {
        public Bargain()
        {
            // Starts empty so a new Bargain has a list to pass to OpenFor.
            QualitiesRequired = new List<BaseQRequirement>();
        }

        public virtual string Description { get; set; }

        public virtual string Teaser { get; set; }

        public virtual string Tags { get; set; }

        public virtual Quality Offer { get; set; }

        public virtual int Stock { get; set; }

        public virtual int Price { get; set; }

        public virtual IList<BaseQRequirement> QualitiesRequired { get; set; }

        public virtual bool OpenFor(IPossessesQualities c)
        {
            // Only the requirements decide; Stock and Price are not checked.
            return QualitiesRequired.OpenFor(c);
        }
    }
}

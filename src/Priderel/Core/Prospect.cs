using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;

namespace Priderel.Core
{
    /// <summary>
    /// A demand to be met: deliver Demand of Request to Setting for Payment each. Accepting it
    /// enacts QualitiesAffected; meeting it enacts the first completion the character is open
    /// for.
    /// </summary>
    public class Prospect : EntityWithName
    {
        public Prospect()
        {
            QualitiesRequired = new List<BaseQRequirement>();
            QualitiesAffected = new List<ProspectQEffect>();
            Completions = new List<ProspectCompletion>();
        }

        public virtual string Description { get; set; }

        public virtual string Tags { get; set; }

        public virtual Quality Request { get; set; }

        public virtual int Demand { get; set; }

        public virtual int Payment { get; set; }

        public virtual Setting Setting { get; set; }

        public virtual IList<BaseQRequirement> QualitiesRequired { get; set; }

        public virtual IList<ProspectQEffect> QualitiesAffected { get; set; }

        public virtual IList<ProspectCompletion> Completions { get; set; }

        public virtual bool OpenFor(IPossessesQualities c)
        {
            return QualitiesRequired.OpenFor(c);
        }
    }

    /// <summary>
    /// One way a prospect can end: for characters meeting QualitiesRequired, enacts
    /// QualitiesAffected and shows SatisfactionMessage.
    /// </summary>
    public class ProspectCompletion : Entity
    {
        public ProspectCompletion()
        {
            QualitiesRequired = new List<BaseQRequirement>();
            QualitiesAffected = new List<BaseQEffect>();
        }

        public virtual string SatisfactionMessage { get; set; }

        public virtual IList<BaseQRequirement> QualitiesRequired { get; set; }

        public virtual IList<BaseQEffect> QualitiesAffected { get; set; }
    }
}

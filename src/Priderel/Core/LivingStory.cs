using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;

namespace Priderel.Core
{
    /// <summary>
    /// A story that runs on its own after a character subscribes: AfterHours later, if the
    /// character still meets its requirements, its effects are bestowed, and a linked story may
    /// follow.
    /// </summary>
    public class LivingStory : EntityWithName, IWorldContained
    {
        public LivingStory()
        {
            QualitiesRequired = new List<BaseQRequirement>();
            QualitiesAffected = new List<BaseQEffect>();
        }

        public virtual World World { get; set; }

        public virtual string SubscriptionMessage { get; set; }

        public virtual string ImageName { get; set; }

        public virtual double AfterHours { get; set; }

        public virtual LivingStory LinkedLivingStory { get; set; }

        public virtual IList<BaseQRequirement> QualitiesRequired { get; set; }

        public virtual IList<BaseQEffect> QualitiesAffected { get; set; }

        public virtual bool OpenFor(Character c)
        {
            return QualitiesRequired.OpenFor(c);
        }

        public virtual CoreResultInfo BestowQualityEffects(Character c)
        {
            return QualitiesAffected.EnactQualityEffects(c);
        }
    }
}

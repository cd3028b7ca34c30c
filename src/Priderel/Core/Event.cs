using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
    /// <summary>
    /// A storylet, or one of its results. A root event (one no branch leads to) is where a
    /// storylet starts: it is found in its Setting (and Area, when set) by characters meeting
    /// its requirements. Arriving at an event enacts its QualitiesAffected.
    /// </summary>
    public class Event : EntityWithName
    {
        public Event()
        {
            ChildBranches = new List<Branch>();
            QualitiesRequired = new List<BaseQRequirement>();
            QualitiesAffected = new List<BaseQEffect>();
        }

        public virtual string Description { get; set; }

        public virtual string Teaser { get; set; }

        public virtual string Image { get; set; }

        public virtual Urgency Urgency { get; set; }

        public virtual Setting Setting { get; set; }

        public virtual Area Area { get; set; }

        /// <summary>
        /// Effects the game itself carries out, named by token (e.g. "[GAME_END_EFFECT]").
        /// </summary>
        public virtual string ExoticEffects { get; set; }

        public virtual IList<Branch> ChildBranches { get; set; }

        public virtual IList<BaseQRequirement> QualitiesRequired { get; set; }

        public virtual IList<BaseQEffect> QualitiesAffected { get; set; }

        /// <summary>
        /// The branch that leads here; null for a root event.
        /// </summary>
        [JsonIgnore]
        public virtual Branch ParentBranch { get; set; }

        [JsonIgnore]
        public virtual bool IsRootEvent
        {
            get { return ParentBranch == null; }
        }

        public virtual bool OpenFor(IPossessesQualities c)
        {
            return QualitiesRequired.OpenFor(c);
        }

        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (ChildBranches == null)
                ChildBranches = new List<Branch>();
            foreach (var branch in ChildBranches)
            {
                branch.Event = this;
                if (branch.DefaultEvent != null)
                    branch.DefaultEvent.ParentBranch = branch;
                if (branch.FailureEvent != null)
                    branch.FailureEvent.ParentBranch = branch;
            }
        }
    }
}

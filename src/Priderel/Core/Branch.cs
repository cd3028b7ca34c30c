using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Priderel.Core.Arbiters;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Core.Result.DifficultyMessages;
using Priderel.Core.Strategies;

namespace Priderel.Core
{
    /// <summary>
    /// A choice within an event. It is open to characters meeting QualitiesRequired. Choosing it
    /// rolls its challenges: when all succeed (or there are none) it leads to DefaultEvent,
    /// otherwise to FailureEvent (or DefaultEvent when there is none).
    /// </summary>
    public class Branch : EntityWithName
    {
        public Branch()
        {
            QualitiesRequired = new List<BaseQRequirement>();
            Challenges = new List<Challenge>();
        }

        public virtual string Description { get; set; }

        public virtual string Image { get; set; }

        public virtual IList<BaseQRequirement> QualitiesRequired { get; set; }

        public virtual IList<Challenge> Challenges { get; set; }

        public virtual Event DefaultEvent { get; set; }

        public virtual Event FailureEvent { get; set; }

        /// <summary>
        /// The event this branch belongs to.
        /// </summary>
        [JsonIgnore]
        public virtual Event Event { get; set; }

        public virtual bool OpenFor(IPossessesQualities c)
        {
            return QualitiesRequired.OpenFor(c);
        }

        /// <summary>
        /// Takes this branch for the character: fails when the branch is not open; otherwise rolls
        /// each challenge (adding its success or failure message and the difficulty reward),
        /// enacts the effects of the event reached and returns that event as Content, with the
        /// messages in result.
        /// </summary>
        public virtual Result<Event> Choose(Character c, CoreResultInfo result)
        {
            if (!OpenFor(c))
                return Result<Event>.Failure("You cannot choose that.");

            var arbiter = new ChallengeArbiter();
            var strategy = new DifficultyRewardStrategy();
            var allSucceeded = true;
            foreach (var challenge in Challenges.Where(x => x.AssociatedQuality != null))
            {
                var roll = arbiter.RollDifficulty(challenge.AssociatedQuality, c, challenge.DifficultyLevel);
                result.AddMessage(roll);
                var possession = c.GetPossession(challenge.AssociatedQuality)
                                 ?? new CharacterQPossession { AssociatedQuality = challenge.AssociatedQuality };
                strategy.ApplyAppropriateReward(c, possession, challenge.DifficultyLevel, roll.Success, result);
                allSucceeded &= roll.Success;
            }

            var next = allSucceeded ? DefaultEvent : (FailureEvent ?? DefaultEvent);
            if (next != null)
                result.Merge(next.QualitiesAffected.EnactQualityEffects(c));
            result.Success = true;
            return Result<Event>.Success(next);
        }
    }
}

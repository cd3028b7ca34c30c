using System.Linq;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;
using Priderel.Core.Result.QualityChangeMessages;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocRelationshipExtensions
    {
        /// <summary>
        /// The relationship of primary towards secondary in the effect's quality, started at
        /// level 0 if there is none yet.
        /// </summary>
        internal static Relationship GetOrStartRelationship(this Character primary, Character secondary, Quality quality)
        {
            var relationship = primary.Relationships.FirstOrDefault(x => Equals(x.Object, secondary) && Equals(x.AssociatedQuality, quality));
            if (relationship == null)
            {
                relationship = new Relationship { AssociatedQuality = quality, Subject = primary, Object = secondary };
                primary.Relationships.Add(relationship);
            }
            return relationship;
        }

        /// <summary>
        /// Changes (or with SetToExactly, sets) the level of primary's relationship with
        /// secondary, held to the quality's cap and never below 0, and adds the message.
        /// </summary>
        public static void EnactRelationshipQualityEffect(this IQEffectWithRelationship qEffect, Character primary, Character secondary, ref CoreResultInfo result)
        {
            var relationship = primary.GetOrStartRelationship(secondary, qEffect.AssociatedQuality);
            var before = new BaseQPossession { AssociatedQuality = qEffect.AssociatedQuality, Level = relationship.Level };

            var setTo = qEffect.GetAdvancedSetToExactly(primary) ?? qEffect.SetToExactly;
            var level = setTo ?? relationship.Level + (qEffect.GetAdvancedChangedBy(primary) ?? qEffect.Level);
            var xp = 0;
            LevelArithmetic.ApplyCap(qEffect.AssociatedQuality, ref level, ref xp);
            relationship.Level = level;

            var after = new BaseQPossession { AssociatedQuality = qEffect.AssociatedQuality, Level = relationship.Level };
            var message = new RelationshipQualityChangeMessage(relationship, before, after, qEffect);
            message.Message = QualityChangeText.Describe(message, qEffect.AssociatedQuality) + " (" + relationship.Object.Name + ")";
            result.AddMessage(message);
            result.Success = true;
        }
    }
}

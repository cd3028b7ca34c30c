/*
 * Abstract base for messages reporting one quality's change between a before and an after
 * possession. The constructor builds a PossessionChange, which fills a missing side with an empty
 * possession of the effect's quality and rejects mismatched qualities. It then copies the results
 * into flat properties that formatters read through GetQualityResult.
 */
using Priderel.Core.Attributes;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
    [Serializable]
    public abstract class QualityChangeMessage : CoreMessage, IQualityChangeMessage
    {
        protected PossessionChange Change;

        protected QualityChangeMessage(IQPossession before, IQPossession after, IQEffect qEffect)
        {
            // Example: level 2 with 10 XP before and level 3 with 0 XP after gives LevelChange 1,
            // XPChange -10 and IsNegative false, because a level rise outweighs the lost XP.
            Change = new PossessionChange(before, after, qEffect); 
            // Image and tooltip come from the effect's quality, while QualityId below comes from
            // the after possession's quality.
            StoreQualityInfo(qEffect.AssociatedQuality);

            LevelBefore = Change.Before.Level;
            LevelAfter = Change.After.Level;
            LevelChange = Change.LevelChange;
            QualityId = Change.AssociatedQuality.Id;
            XPBefore = Change.XPBefore;
            XPChange = Change.XPChange;

            EffectiveLevelModifier = Change.After.EffectiveLevelModifier;
            Priority = Change.Priority;
            IsNegative = Change.IsNegative;
            ForceCapped = ForceCapped.False;

        }
        public override IResultPresentation GetPresentation(IResultFormatter formatter)
        {
            return formatter.GetQualityResult(this);
        }

        public int LevelBefore { get; set; }

        public int LevelAfter { get; set; }

        public int LevelChange { get; set; }

        public int QualityId { get; set; }

        public int XPBefore { get; set; }

        public int XPChange { get; set; }

        public int EffectiveLevelModifier { get; set; }

        public int Priority { get; set; }

        public ForceCapped ForceCapped { get; set; }

        public int Cap { get; set; }

        public bool IsNegative { get; set; }

        public bool IsSetToExactly { get; set; }

        public string ObjectName { get; set; }

        public int RelationshipLevel { get; set; }

        public bool ForRelationship { get; set; }
    }
}

/*
 * Shows one challenge: the quality it tests, its difficulty, and the character's percent chance as
 * worked out by ChallengeArbiter, sorted into easy, medium or hard.
 */
using Priderel.Core;
using Priderel.Core.Arbiters;
using Priderel.Core.QAssoc;
using Priderel.Presentation.Enums;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A challenge as shown on a choice: the quality tested and the character's percent chance.
    /// </summary>
    public class ChallengePresentation
    {
        public ChallengePresentation(Challenge challenge, Character character)
        {
            var quality = challenge.AssociatedQuality;
            QualityId = quality.Id;
            Name = quality.Name;
            ImageName = quality.Image;
            DifficultyLevel = challenge.DifficultyLevel;
            // Without a character the chance is 0, which falls into the hard group.
            TargetNumber = character == null ? 0 : new ChallengeArbiter().GetTargetNumberForDifficultyAndQuality(quality, character, challenge.DifficultyLevel);
            // 70 and above is easy, 40 to 69 is medium and below 40 is hard. For example, a chance
            // of 55 is medium.
            ChallengeLevel = TargetNumber >= 70 ? ChallengeGroup.easy
                : TargetNumber >= 40 ? ChallengeGroup.medium
                : ChallengeGroup.hard;
        }

        public int QualityId { get; set; }
        public string Name { get; set; }
        public string ImageName { get; set; }
        public int DifficultyLevel { get; set; }
        public int TargetNumber { get; set; }
        public ChallengeGroup ChallengeLevel { get; set; }
    }
}

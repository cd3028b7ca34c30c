using System;
using Priderel.Core.Result.DifficultyMessages;

namespace Priderel.Core.Arbiters
{
    /// <summary>
    /// Decides challenges: a character's chance against a difficulty, and the roll.
    /// </summary>
    public class ChallengeArbiter
    {
        public const int DefaultDifficultyScaler = 60;

        /// <summary>
        /// The percent chance of success: the quality's scaler (60 unless it says otherwise) times
        /// the character's effective level over the difficulty, held to 0..100. Level equal to
        /// difficulty gives 60; difficulty 0 or less always succeeds.
        /// </summary>
        public int GetTargetNumberForDifficultyAndQuality(Quality q, Character c, int difficultyLevel)
        {
            if (difficultyLevel <= 0)
                return 100;
            var scaler = q.DifficultyScaler > 0 ? q.DifficultyScaler : DefaultDifficultyScaler;
            var level = c.GetEffectiveQualityLevel(q);
            var chance = (int)Math.Round((double)scaler * level / difficultyLevel, MidpointRounding.AwayFromZero);
            return Math.Max(0, Math.Min(100, chance));
        }

        /// <summary>
        /// Rolls a hundred-sided die against the target number: a roll at or under it succeeds.
        /// </summary>
        public DifficultyResultMessage RollDifficulty(Quality q, Character c, int difficultyLevel)
        {
            var target = GetTargetNumberForDifficultyAndQuality(q, c, difficultyLevel);
            var roll = Dice.Instance.RollDice(100);
            var level = c.GetEffectiveQualityLevel(q);
            if (roll <= target)
                return new DifficultyRollSuccessMessage(q, level, difficultyLevel, c);
            return new DifficultyRollFailureMessage(q, level, difficultyLevel, c);
        }
    }
}

/*
 * Records a successful difficulty roll for a quality, storing the quality level, the difficulty
 * level and whether the character recently had a second chance.
 */
namespace Priderel.Core.Result.DifficultyMessages
{
	public class DifficultyRollSuccessMessage : DifficultyResultMessage
	{
        public DifficultyRollSuccessMessage(Quality q, int level, int difficultyLevel, Character c)
			: base(q, true)
		{
            QualityLevel = level;
            DifficultyLevel = difficultyLevel;
            RecentlyHadSecondChance = c.RecentlyHadSecondChance;
		}
	}
}

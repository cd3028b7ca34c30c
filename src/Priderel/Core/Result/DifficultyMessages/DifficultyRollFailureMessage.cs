/*
 * Records a failed difficulty roll for a quality, storing the given quality level and the
 * difficulty level.
 */
namespace Priderel.Core.Result.DifficultyMessages
{
	public class DifficultyRollFailureMessage : DifficultyResultMessage
	{
        public DifficultyRollFailureMessage(Quality q, int level, int difficultyLevel, Character c)
			: base(q, false)
		{
            QualityLevel = level;
            DifficultyLevel = difficultyLevel;
		}
	}
}

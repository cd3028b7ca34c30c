/*
 * Turns a difficulty check into experience for the tested quality. ApplyAppropriateReward gets the
 * target number from ChallengeArbiter for the quality, the character and the difficulty level.
 * GetXPForDifficulty then maps that number and the success flag to a reward from a banded table.
 * The reward is granted through the character, and the resulting message is added to resultInfo.
 */
using Priderel.Core.ExtensionMethods;
using Priderel.Core.Arbiters;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.Result;

namespace Priderel.Core.Strategies
{
	public class DifficultyRewardStrategy
	{
	    /// <summary>
	    /// Bands are checked in order, and lower target numbers give more. For example, 35 gives 4
	    /// on success and 2 on failure. Values matching no band fall to the final branch and give 1
	    /// either way.
	    /// </summary>
	    public int GetXPForDifficulty(int targetNumber, bool success)
	    {
	        var difficultyRewards = 0;

	        if (targetNumber.Between(0,10))
	        {
	            difficultyRewards = success ? 6 : 4;
	        }
            else if (targetNumber.Between(11, 30))
	        {
                difficultyRewards = success ? 5 : 3;
	        }
            else if (targetNumber.Between(31, 40))
            {
                difficultyRewards = success ? 4 : 2;
            }
            else if (targetNumber.Between(41, 60))
            {
                difficultyRewards = success ? 3 : 1;
            }
            else if (targetNumber.Between(61, 80))
            {
                difficultyRewards = success ? 2 : 1;
            }
            else if (targetNumber.Between(81, 90))
            {
                difficultyRewards = success ? 2 : 1;
            }
            else
            {
                difficultyRewards = success ? 1 : 1;
            }

            return difficultyRewards;
	    }

	    public void ApplyAppropriateReward(Character c, CharacterQPossession cqp, int difficultyLevel, bool success, CoreResultInfo resultInfo)
	    {
            // The reward is skipped when the quality does not use this scheme or when the
            // character just had a second chance.
            if (cqp.AssociatedQuality.UsesDifficultyRewardScheme() && !c.RecentlyHadSecondChance)
            {
                var targetNumber = new ChallengeArbiter().GetTargetNumberForDifficultyAndQuality(cqp.AssociatedQuality, c, difficultyLevel);
                var difficultyReward = GetXPForDifficulty(targetNumber, success);
                // Every branch of the table yields at least 1, so with the current table this
                // check always passes.
                if (difficultyReward > 0)
                {
                    resultInfo.AddMessage(c.AcquireQuality(cqp.AssociatedQuality, difficultyReward));
                }
            }
	    }
	}
}

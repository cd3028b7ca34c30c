/*
 * Awards and reads player experience and maps an experience total to a LevelProperties. Each award
 * states whether it comes from exploration.
 */
using Skyless.Assets.Code.Skyless.Game.Config;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface ICharacterProgressionService
	{
		void InitCharacterProgressionService();
		void AwardPlayerExp( int experience, bool isExplorationExperience );

		int CurrentExperience();
		int ProgressThroughCurrLevel();
		int ExpRequiredForNextLevel();
		LevelProperties GetLevelGivenExp( int currExp );
		int ReturnExpForRegion(bool majorLabel);
	    
    }
}

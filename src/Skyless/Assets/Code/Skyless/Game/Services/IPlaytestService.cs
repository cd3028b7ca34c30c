/*
 * Reports whether playtesting is on and sets it up for the current scene.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IPlaytestService
	{
		bool Playtesting();
		void InitialisePlaytesting( SceneBehaviour currentScene );
	}
}

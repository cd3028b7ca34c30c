/*
 * Receives a loaded skybox scene behaviour and clears the current skybox.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
	public interface ISkyboxController
	{
		void LoadedSkybox( SkyboxSceneBehaviour skybox );
		void ClearSkybox();
	}
}

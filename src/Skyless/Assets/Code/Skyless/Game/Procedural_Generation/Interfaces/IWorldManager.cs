/*
 * Single initialisation entry point for world management.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
	public interface IWorldManager
	{
		void Initialise();
	}
}

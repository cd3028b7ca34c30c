/*
 * Landmark kinds. Port, Discovery and Spectacle also appear in ProcType.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
	public enum LandmarkType
	{
		Label,
		Port,
		Discovery,
		Spectacle
	}
}

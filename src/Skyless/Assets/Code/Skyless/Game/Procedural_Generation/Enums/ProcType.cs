/*
 * Generated object kinds. Decoration is the only one missing from LandmarkType.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
	public enum ProcType
	{
		Port,
		Discovery,
		Spectacle,
		Decoration
	}
}

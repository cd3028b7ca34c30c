/*
 * Four world regions numbered 0 to 3, with Reach as the default value.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
	public enum WorldRegion
	{
		Reach,
		Albion,
		Eleutheria,
		BlueKingdom
	}
}

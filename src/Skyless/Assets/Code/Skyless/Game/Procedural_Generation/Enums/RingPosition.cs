/*
 * Three ring positions numbered 0 to 2, with Core as the default value.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
	public enum RingPosition
	{
		Core,
		Inner,
		Outer,
	}
}

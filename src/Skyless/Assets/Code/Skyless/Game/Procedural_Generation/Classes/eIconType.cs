/*
 * Icon kinds, numbered implicitly from 0, with Mystery as the default value.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
	public enum eIconType
	{
		Mystery,
		Port,
		Ghastly,
		Grave,
		Glisters,
		Crave,
		Wonder,
		Horror,
		Transit,
		Weather,
		Platform,
		Dark
	}
}

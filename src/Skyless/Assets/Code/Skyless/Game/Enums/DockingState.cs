/*
 * Four docking states, numbered implicitly from 0 to 3, so Undocked is the default value.
 */
namespace Skyless.Assets.Code.Skyless.Game.Enums
{
	public enum DockingState
	{
		Undocked,
		Docking,
		Docked,
		Undocking
	}
}

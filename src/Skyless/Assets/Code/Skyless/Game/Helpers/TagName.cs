/*
 * Tag names as enum members, numbered implicitly from 0.
 */
namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
	public enum TagName
	{
		SceneRootObject,
		Player,
		Agent,
		Projectile,
		DestuctableTerrain
	}
}

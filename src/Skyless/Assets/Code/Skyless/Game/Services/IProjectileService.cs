/*
 * Finds a target Transform for a projectile by layer name, range and arc, and computes a rotation
 * toward a target.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IProjectileService
	{
		Transform ReturnValidTarget( string targetLayerName, float weaponRange, float arc, Transform projectile );
		float GetUpdatedRotation( float arc, Transform projectile, Transform target );
	}
}

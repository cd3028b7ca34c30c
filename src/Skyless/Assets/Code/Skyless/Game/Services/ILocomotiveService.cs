/*
 * Player locomotive contract. It creates the locomotive at a position with a z rotation, resets
 * it, or switches it by Quality. It exposes the controller, transform, momentum, node graph and
 * nearest node, and a settable hostile agent count.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface ILocomotiveService
	{
		PlayerController PlayerActor { get; }
		Transform PlayerTransform { get; }

		PlayerMomentum PlayerMomentum { get; }

		void CreateLocomotive( Vector3 startingPos, float zRot );
		void ResetLocomotive();
		NodeGraph GetCurrentNodeGraph();
		PathNode GetNearestNode();
		void SwitchLocomotive( Quality newLoco );

		int HostileAgents { get; set; }
		void SetNameAndWarp( string name );
	    Quality ReturnLocoQuality();
	    string ReturnTradeDifference( int currentLevel, int newLevel );
		string ReturnCostDifference( int currentLocoValue, int purchasedLocoValue );
		void UpdateHold();
		void EnsureWeaponsAreEquipped();
	}
}

/*
 * Lists the player ship definitions as LocomotiveProperties values for callers to enumerate.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Player;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public interface IPlayerShipLibrary
	{
		IEnumerable <LocomotiveProperties> PlayerShips { get; }
	}
}

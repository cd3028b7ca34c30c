/*
 * Exposes each control's ControlVelocity in two ways: as UniRx streams for update, held, down and
 * up events, and as values read on demand through GetAll and GetInput.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
	public interface IPlayerInput
	{
		IObservable<ControlVelocity> WhenUpdate { get; }
		IObservable<ControlVelocity> WhenKeyHeld { get; }
		IObservable<ControlVelocity> WhenKeyDown { get; }
		IObservable<ControlVelocity> WhenKeyUp { get; }

		IEnumerable<ControlVelocity> GetAll();
		ControlVelocity GetInput( ControlOption option );
		string ReturnReadableKeyname( ControlOption key );
		List<string> TryControllerMaps();
	}
}

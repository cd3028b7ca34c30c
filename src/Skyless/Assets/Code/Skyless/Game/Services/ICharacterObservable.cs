/*
 * Extends ICharacterObserver with UniRx streams for character changes: actions and cards taken,
 * quality levels, status, fuel, hull, crew, supplies, heat, docking, equipment, experience and
 * manifest effects.
 */
using Priderel.Core;
using Priderel.Core.Interfaces.Observer;
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Player;
using System;
using System.Collections.Generic;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface ICharacterObservable : ICharacterObserver
	{
		IObservable<int> WhenActionTaken { get; }
		IObservable<int> WhenCardTaken { get; }
		IObservable<CharacterQPossession> WhenQualityLevelChange { get; }
		IObservable<CharacterStatus> WhenStatusChange { get; }
		IObservable<float> WhenFuelChange { get; }
		IObservable<float> WhenHullChange { get; }
		IObservable<float> WhenCrewChange { get; }
		IObservable<float> WhenSuppliesChange { get; }
		/// <summary>
		/// Heat is the only ship resource streamed as an int; fuel, hull, crew and supplies are
		/// floats.
		/// </summary>
		IObservable<int> WhenHeatChange { get; }
		IObservable<bool> WhenDockingChange { get; }
		IObservable<Slot> WhenEquipmentChange { get; }
		IObservable<Quality> WhenEquipThing { get; }
		IObservable<Quality> WhenUnequipThing { get; }


		/// <summary>
		/// Returns an IDisposable, so the caller owns this subscription to one quality's changes
		/// and disposes it to stop receiving them.
		/// </summary>
		IDisposable ObserveQualityChange( Quality quality, Action<CharacterQPossession> onNext );
		IObservable<int> WhenCurrentExpChange { get; }
		IObservable<List<HeatQualitativeConsequence.ManifestEffect>> WhenManifestEffectsChange { get; }
	}
}

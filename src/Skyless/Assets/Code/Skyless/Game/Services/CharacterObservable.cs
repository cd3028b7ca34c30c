/*
 * Publishes character events through UniRx subjects, one per kind of change, each exposed as a
 * read-only IObservable. Callers push values through the plain methods, and every subscriber then
 * receives them synchronously on the calling thread; subjects keep no last value, so a late
 * subscriber sees only later changes. QualityLevelChange feeds the general quality stream and, for
 * the hull and crew qualities, their own streams too.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Player;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// The character's observer: every change the character or the game's services report goes
    /// out on its stream. Hull and crew changes are the levels of those qualities.
    /// </summary>
    public class CharacterObservable : ICharacterObservable
    {
        /// <summary>
        /// Used only to recognise the hull and crew qualities in QualityLevelChange.
        /// </summary>
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly Subject<int> _actionTaken = new Subject<int>();
        private readonly Subject<int> _cardTaken = new Subject<int>();
        private readonly Subject<CharacterQPossession> _qualityLevelChange = new Subject<CharacterQPossession>();
        private readonly Subject<CharacterStatus> _statusChange = new Subject<CharacterStatus>();
        private readonly Subject<float> _fuelChange = new Subject<float>();
        private readonly Subject<float> _hullChange = new Subject<float>();
        private readonly Subject<float> _crewChange = new Subject<float>();
        private readonly Subject<float> _suppliesChange = new Subject<float>();
        private readonly Subject<int> _heatChange = new Subject<int>();
        private readonly Subject<bool> _dockingChange = new Subject<bool>();
        private readonly Subject<Slot> _equipmentChange = new Subject<Slot>();
        private readonly Subject<Quality> _equipThing = new Subject<Quality>();
        private readonly Subject<Quality> _unequipThing = new Subject<Quality>();
        private readonly Subject<int> _currentExpChange = new Subject<int>();
        private readonly Subject<List<HeatQualitativeConsequence.ManifestEffect>> _manifestEffectsChange =
            new Subject<List<HeatQualitativeConsequence.ManifestEffect>>();

        public CharacterObservable(IWellKnownQualityProvider wellKnownQualityProvider)
        {
            _wellKnownQualityProvider = wellKnownQualityProvider;
        }

        /// <summary>
        /// Typed as IObservable, so subscribers cannot push values; only this class's methods call
        /// OnNext.
        /// </summary>
        public IObservable<int> WhenActionTaken { get { return _actionTaken; } }
        public IObservable<int> WhenCardTaken { get { return _cardTaken; } }
        public IObservable<CharacterQPossession> WhenQualityLevelChange { get { return _qualityLevelChange; } }
        public IObservable<CharacterStatus> WhenStatusChange { get { return _statusChange; } }
        public IObservable<float> WhenFuelChange { get { return _fuelChange; } }
        public IObservable<float> WhenHullChange { get { return _hullChange; } }
        public IObservable<float> WhenCrewChange { get { return _crewChange; } }
        public IObservable<float> WhenSuppliesChange { get { return _suppliesChange; } }
        public IObservable<int> WhenHeatChange { get { return _heatChange; } }
        public IObservable<bool> WhenDockingChange { get { return _dockingChange; } }
        public IObservable<Slot> WhenEquipmentChange { get { return _equipmentChange; } }
        public IObservable<Quality> WhenEquipThing { get { return _equipThing; } }
        public IObservable<Quality> WhenUnequipThing { get { return _unequipThing; } }
        public IObservable<int> WhenCurrentExpChange { get { return _currentExpChange; } }
        public IObservable<List<HeatQualitativeConsequence.ManifestEffect>> WhenManifestEffectsChange { get { return _manifestEffectsChange; } }

        /// <summary>
        /// Filters the shared quality stream by comparing qualities with ==; disposing the returned
        /// handle ends this one subscription only.
        /// </summary>
        public IDisposable ObserveQualityChange(Quality quality, Action<CharacterQPossession> onNext)
        {
            return _qualityLevelChange.Where(x => x != null && x.AssociatedQuality == quality).Subscribe(onNext);
        }

        public void QualityLevelChange(CharacterQPossession characterQPossession)
        {
            // Every possession, null included, reaches the general stream before the null checks
            // below stop the hull and crew routing.
            _qualityLevelChange.OnNext(characterQPossession);
            if (characterQPossession == null || characterQPossession.AssociatedQuality == null)
                return;
            // Hull and crew are fetched from the provider on each change, and a quality matching
            // neither goes to the general stream only. For a hull possession with effective level
            // 7, WhenHullChange receives 7.0.
            if (characterQPossession.AssociatedQuality == _wellKnownQualityProvider.Hull())
                _hullChange.OnNext(characterQPossession.EffectiveLevel);
            else if (characterQPossession.AssociatedQuality == _wellKnownQualityProvider.Crew())
                _crewChange.OnNext(characterQPossession.EffectiveLevel);
        }

        /// <summary>
        /// These relay their argument unchanged to the matching stream, with no check for repeated
        /// values, so two equal calls notify twice.
        /// </summary>
        public void StatusChange(CharacterStatus status) { _statusChange.OnNext(status); }
        public void SuppliesChange(float percentage) { _suppliesChange.OnNext(percentage); }
        public void FuelChange(float percentage) { _fuelChange.OnNext(percentage); }
        public void HeatChange(int heat) { _heatChange.OnNext(heat); }
        public void DockingChange(bool docked) { _dockingChange.OnNext(docked); }

        public void EquipmentChange(Slot slot) { _equipmentChange.OnNext(slot); }
        public void EquipThing(Quality item) { _equipThing.OnNext(item); }
        public void UnequipThing(Quality item) { _unequipThing.OnNext(item); }
        /// <summary>
        /// Action and card events carry an int id, and each call is published even when the same id
        /// repeats.
        /// </summary>
        public void ActionTaken(int eventId) { _actionTaken.OnNext(eventId); }
        public void CardTaken(int eventId) { _cardTaken.OnNext(eventId); }
        public void CurrentExpChange(int experience) { _currentExpChange.OnNext(experience); }
    }
}

/*
 * Drives the current character's timed survival stats. Initialise subscribes to game ticks to
 * advance the date, drain supplies and cool heat, and to character events to recompute hold,
 * supply use and fuel efficiency, while outside callers pass elapsed time to FuelReduction,
 * OverheatStateUpdate and TerrorIncrease. Heat moves through Normal, Overheat and Recover, with
 * OverheatTimer and _recoverBank shared by HeatIncrease and OverheatStateUpdate, and fractional
 * banks let small per-call amounts add up to whole quality levels. Initialise must run first, as
 * it stores the character and equipment services the other methods read.
 */
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services.ServicesHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class CharacterUpdateHandler : ICharacterUpdateHandler
    {
        public const float FCDivideValue = 10f;
        /// <summary>
        /// Factor applied to each supply drain in SupplyReduce; 1 leaves the rate unchanged and 0.5
        /// halves it. Changed only through SetHaloSuppliesModifier.
        /// </summary>
        private float _haloSuppliesModifier = 1;
        float ICharacterUpdateHandler.HaloSuppliesMultiplier => _haloSuppliesModifier;

        private bool HeatThresholdHit;
        /// <summary>
        /// Fractional terror carried between TerrorIncrease calls; whole points are applied and the
        /// remainder kept.
        /// </summary>
        private float TerrorBank;
        /// <summary>
        /// Time spent in the current overheat phase, zeroed whenever Overheat or Recover is entered
        /// and advanced by OverheatStateUpdate.
        /// </summary>
        private float OverheatTimer;
        private readonly ICharacterObservable _characterObservable;
        private ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ITime _time;
        private readonly IGameState _gameState;
        private readonly Config.IConfiguration _config;
        private IEquipmentService _equipmentService;
        /// <summary>
        /// Every subscription made in Initialise, all disposed together when returning to the title
        /// screen.
        /// </summary>
        private List<IDisposable> _disposables;
        /// <summary>
        /// Last terror state computed by TerrorIncrease after the crew and lights adjustments, or 0
        /// while docked; read back by GetTerrorState.
        /// </summary>
        private int _terrorState;
        /// <summary>
        /// Current and previous out-of-supplies flags; SupplyReduce compares them so Hunger is
        /// cleared only on the tick the flag drops from true to false.
        /// </summary>
        private bool _outOfSupplies;
        private bool _lastOutOfSupplies;
        /// <summary>
        /// Fractional heat still owed during recovery; whole units are taken off Heat and the
        /// fraction carried over.
        /// </summary>
        private float _recoverBank;

        public CharacterUpdateHandler(
            ICharacterObservable characterObservable,
            IWellKnownQualityProvider wellKnownQualityProvider,
            ITime time,
            IGameState gameState,
            Config.IConfiguration config)
        {
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _time = time;
            _gameState = gameState;
            _config = config;
        }

        /// <summary>
        /// Must run before the tick handlers fire, since they read the character and equipment
        /// services stored here. A fresh subscription list is built on each call.
        /// </summary>
        public void Initialise(ICharacterService characterService, IEquipmentService equipmentService)
        {
            _disposables = new List<IDisposable>();
            _equipmentService = equipmentService;
            _characterService = characterService;
            // Buffer(60) emits once per 60 ticks, so the date advances every 60th tick; Buffer(1)
            // below runs SupplyReduce on every tick.
            _disposables.Add(
                _time.WhenTicks.Buffer(60)
                    .Subscribe(x => TimeIncrement()));
            _disposables.Add(
                _time.WhenTicks.Buffer(1)
                    .Subscribe(x => SupplyReduce()));
            // Time-based buffer with a window of 1000 / HeatDissipation milliseconds: a
            // HeatDissipation of 4 calls HeatDecrease every 250 ms, about four cooling steps a
            // second.
            _disposables.Add(
                _time.WhenTicks
                    .Buffer(new TimeSpan(0, 0, 0, 0, (int)(1000f / _config.HeatDissipation)))
                    .Subscribe(x => HeatDecrease()));
            _disposables.Add(
                _characterObservable.WhenQualityLevelChange.Subscribe(QualityLevelChange));
            _disposables.Add(
                _characterObservable.WhenEquipmentChange.Subscribe(EquipmentChange));
            _disposables.Add(
                _characterObservable.WhenStatusChange.Where(x => x == CharacterStatus.GameEnded)
                    .Subscribe(x => PlayerHasDied()));
            _disposables.Add(
                _characterObservable.WhenStatusChange.Where(x => x == CharacterStatus.Retired)
                    .Subscribe(x => PlayerHasWon()));
            //For cleanup on first app load/save
            _disposables.Add(
               _gameState.ReturningToTitleScreen.Where(x => x)
                   .Subscribe(y => ReturningToTitle()));
        }

        /// <summary>
        /// Disposes the subscriptions but leaves them in the list; a later Initialise replaces the
        /// list.
        /// </summary>
        private void ReturningToTitle()
        {
            _disposables.ForEach(x => x.Dispose());
        }

        public void EquipmentChange(Game.Data.Slot slot)
        {
            //this is to protect from console character creation
            //Character creation is run after this is initialised
            //so we check for nulls here but only for errors on console, it doesn't effect anything at launch time
            if (_characterService.CurrentCharacter == null)
                return;

            // Moving equipment in or out of slots changes the unslotted count, so the hold is
            // recounted after the equip list is refreshed.
            _characterService.CurrentCharacter.UpdateEquipList();
            UpdateOccupiedHold();
        }

        public void QualityLevelChange(CharacterQPossession characterQPossession)
        {
            if (_characterService.CurrentCharacter == null)
                return;

            // Any quality change may touch supply consumption or hold contents, so both derived
            // values and the hold are rebuilt on every change.
            _characterService.CurrentCharacter.FuelEfficiency = CalculateFuelEfficiency();
            _characterService.CurrentCharacter.SupplyConsumption =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.SupplyConsumption());
            UpdateOccupiedHold();
        }

        /// <summary>
        /// The hold holds a place for each unit of goods and each piece of equipment not fitted.
        /// </summary>
        private void UpdateOccupiedHold()
        {
            var character = _characterService.CurrentCharacter;
            // Example: Goods qualities at levels 2 and 5 plus one unfitted item give 8.
            // Possessions with no associated quality are skipped.
            var occupied = character.QualitiesPossessedList
                               .Where(x => x.AssociatedQuality != null && x.AssociatedQuality.Category == global::Priderel.Interfaces.Enums.Category.Goods)
                               .Sum(x => x.Level)
                           + _equipmentService.GetUnslottedEquipment(character).Count();
            // Sets the level outright, so the count replaces the old value rather than adding to
            // it.
            character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.OccupiedHold(), occupied);
        }

        private float CalculateFuelEfficiency()
        {
            // Constant 1, so in FuelReduction one fuel unit lasts exactly BaseFuelTime.
            return 1;
        }

        public bool IsPlayerOverheated()
        {
            return _characterService.CurrentCharacter.OverheatState == OverheatState.Overheat;
        }

        public bool IsPlayerRecovering()
        {
            return _characterService.CurrentCharacter.OverheatState == OverheatState.Recover;
        }


        public void PlayerHasDied()
        {
            //Currently only for console
            Console.WriteLine("游戏结束");
        }

        public void PlayerHasWon()
        {
            //Currently only for console
            Console.WriteLine("获胜");
        }

        public void TimeIncrement()
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
                return;
            // Adds one Date level per 60-tick buffer.
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Date(), 1);
        }

        public void SupplyReduce()
        {
            // Supplies are not drained while docked.
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame ||
                _gameState.IsDocked.Value)
                return;

            // Read before any unit is consumed below, so the checks compare against the count
            // before this tick's deduction.
            int supplies =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies());
            // PercentageThroughSupply is the part of the current supply unit still left, 1 being
            // full. Example: consumption 5, modifier 0.2 and halo factor 1 give 0.01 per tick, so
            // one unit lasts 100 ticks.
            float rate = _characterService.CurrentCharacter.SupplyConsumption * _config.SupplyConsumptionModifier / 100f;
            rate *= _haloSuppliesModifier;
            _characterService.CurrentCharacter.PercentageThroughSupply -= rate;
            // Capped at 1 in case a negative rate pushed it upward.
            _characterService.CurrentCharacter.PercentageThroughSupply =
                Mathf.Min(_characterService.CurrentCharacter.PercentageThroughSupply, 1f);
            if (_characterService.CurrentCharacter.PercentageThroughSupply <= 0f)
            {
                // Consume a unit and refill; supplies of 1 here means that was the last one, so
                // the out-of-supplies flag is raised.
                if (supplies >= 1)
                {
                    _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Supplies(), -1);
                    _characterService.CurrentCharacter.PercentageThroughSupply = 1f;
                    _outOfSupplies = supplies <= 1;
                }
                else
                {
                    // With none left the fraction stays pinned at 0, so with a positive rate this
                    // branch runs again each tick and Hunger grows by one per tick until supplies
                    // arrive.
                    _outOfSupplies = supplies == 0;
                    _characterService.CurrentCharacter.PercentageThroughSupply = 0f;
                    _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hunger(), 1);
                }
            }

            // Hunger resets only on the transition, e.g. when a unit is consumed with at least one
            // more still held after being out.
            if (!_outOfSupplies && _lastOutOfSupplies)
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hunger(), 0);
            }

            // Broadcast on every tick that passes the guards, even when nothing was consumed.
            _characterObservable.SuppliesChange(_characterService.CurrentCharacter.PercentageThroughSupply);
            _lastOutOfSupplies = _outOfSupplies;
        }

        public void FuelReduction(float deltaTime)
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
                return;

            // BaseFuelTime × FuelEfficiency is how long one fuel unit lasts. Example: 60 and 1
            // with deltaTime 0.5 take 0.5 / 60 ≈ 0.0083 off the current unit. If the product is
            // zero or less it is subtracted as is, so zero burns nothing.
            float amount = _config.BaseFuelTime * _characterService.CurrentCharacter.FuelEfficiency;
            if (amount > 0f)
            {
                amount = deltaTime * (1f / amount);
            }

            _characterService.CurrentCharacter.PercentageThroughFuel -= amount;

            // At empty the next fuel unit is consumed and the gauge refilled; with no fuel held
            // the gauge is held at 0 on each call.
            if (_characterService.CurrentCharacter.PercentageThroughFuel <= 0f)
            {
                if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.Fuel()))
                {
                    _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Fuel(), -1);
                    _characterService.CurrentCharacter.PercentageThroughFuel = 1f;
                }
                else
                {
                    _characterService.CurrentCharacter.PercentageThroughFuel = 0f;
                }
            }

            _characterObservable.FuelChange(_characterService.CurrentCharacter.PercentageThroughFuel);
        }

        /// <summary>
        /// Returns true when the heat was taken or was zero, and false when refused: no character,
        /// paused or loading, during Recover, or during Overheat when hull cannot absorb the
        /// damage.
        /// </summary>
        public bool HeatIncrease(int heatIncrease)
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
            {
                return false;
            }

            if (heatIncrease == 0)
            {
                return true;
            }

            //can ignore if recovering from overheat
            if (_characterService.CurrentCharacter.OverheatState == OverheatState.Recover)
            {
                return false;
            }

            //Will happen if player gains heat during overheat
            if (_characterService.CurrentCharacter.OverheatState == OverheatState.Overheat)
            {
                // In Overheat further heat costs hull instead. Example: MaxHull 40 and
                // HeatHullDamage 0.25 give 10; with hull 12 the ship drops to 2 and starts
                // recovery, with hull 10 or less nothing changes and false is returned.
                int max = (int)(_characterService.CurrentCharacter
                                    .QualitiesPossessedDictionary()[_wellKnownQualityProvider.MaxHull()].EffectiveLevel *
                                _config.HeatHullDamage);
                if (_characterService.CurrentCharacter
                        .QualitiesPossessedDictionary()[_wellKnownQualityProvider.Hull()].EffectiveLevel > max)
                {
                    OverheatTimer = 0f;
                    _characterService.CurrentCharacter.OverheatState = OverheatState.Recover;
                    _recoverBank = 0;
                    _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -max);
                    return true;
                }

                return false;
            }

            // With the heat bar halved each unit counts twice. The cap at MaxHeat makes equality
            // the overheat test below.
            _characterService.CurrentCharacter.Heat = _gameState.HeatBarHalved.Value
                ? Math.Min(_config.MaxHeat, _characterService.CurrentCharacter.Heat + (heatIncrease * 2))
                : Math.Min(_config.MaxHeat, _characterService.CurrentCharacter.Heat + heatIncrease);

            _characterObservable.HeatChange(_characterService.CurrentCharacter.Heat);

            // Entering Overheat zeroes the timer so OverheatStateUpdate measures
            // OverheatingDuration from this moment.
            if (_characterService.CurrentCharacter.OverheatState == OverheatState.Normal &&
                _characterService.CurrentCharacter.Heat == _config.MaxHeat)
            {
                OverheatTimer = 0f;
                _characterService.CurrentCharacter.OverheatState = OverheatState.Overheat;
            }

            return true;
        }

        public void HeatDecrease()
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
            {
                return;
            }

            // Ordinary cooling happens only in Normal; in Overheat and Recover heat is held here
            // and lowered by OverheatStateUpdate instead, though the value is still broadcast.
            if (_characterService.CurrentCharacter.OverheatState == OverheatState.Normal)
            {
                _characterService.CurrentCharacter.Heat = _gameState.HeatBarHalved.Value
                    ? Math.Max(0, _characterService.CurrentCharacter.Heat - 2)
                    : Math.Max(0, _characterService.CurrentCharacter.Heat - 1);
            }

            _characterObservable.HeatChange(_characterService.CurrentCharacter.Heat);
        }

        /// <summary>
        /// Called with elapsed time and has no character, pause or loading guard, so
        /// CurrentCharacter must be set. The timer advances in every state.
        /// </summary>
        public void OverheatStateUpdate(float deltaTime)
        {
            OverheatTimer += deltaTime;
            if (_characterService.CurrentCharacter.OverheatState == OverheatState.Overheat)
            {
                if (OverheatTimer >= _config.OverheatingDuration)
                {
                    OverheatTimer = 0f;
                    _characterService.CurrentCharacter.OverheatState = OverheatState.Recover;
                    _recoverBank = 0f;
                }
            }
            else
            {
                // This branch runs in Recover and also in Normal. Over OverheatingExitPeriod the
                // drained heat totals OverheatingHeatReduction. Example: deltaTime 0.02, period 2
                // and reduction 60 give 0.6 per call; the bank reaches 1.2 on the second call, 1
                // heat is removed and 0.2 kept.
                float amount = (deltaTime / _config.OverheatingExitPeriod) * _config.OverheatingHeatReduction;
                _recoverBank += amount;
                if (_recoverBank > 1f)
                {
                    _characterService.CurrentCharacter.Heat -= (int)_recoverBank;
                    _characterObservable.HeatChange(_characterService.CurrentCharacter.Heat);
                    _recoverBank = _recoverBank % 1;
                }

                // The timer was zeroed on entering Recover, so the state returns to Normal
                // OverheatingExitPeriod after that.
                if (OverheatTimer >= _config.OverheatingExitPeriod)
                {
                    _characterService.CurrentCharacter.OverheatState = OverheatState.Normal;
                }
            }
        }

        /// <summary>
        /// terrorState from the caller: -1 loses terror, 0 does nothing, 1 to 3 gain at rising
        /// rates. Docking zeroes the stored state and leaves the bank untouched.
        /// </summary>
        public void TerrorIncrease(float deltaTime, int terrorState, bool lightsOn)
        {
            if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame)
                return;

            if (_gameState.IsDocked.Value)
            {
                _terrorState = 0;
                return;
            }

            PossessionPresentation locomotivePresentation = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());

            int crew = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
            int quarters = locomotivePresentation.Enhancements[_wellKnownQualityProvider.Quarters()];
            // Crew below half the locomotive's quarters raises a gaining state by one, and so do
            // lights off. Example: state 1, crew 2, quarters 6 (2 < 3) and lights off give 3,
            // which uses MaxTerrorGain.
            bool quarterSpaceReused = crew >= (quarters / 2f);
            if (terrorState > 0 && !quarterSpaceReused)
            {
                terrorState += 1;
            }

            if (terrorState > 0 && !lightsOn)
            {
                terrorState += 1;
            }

            // The config values act as time per terror point, since the bank grows by deltaTime /
            // terrorValue. Example: BaseTerrorGain 5 adds one point per 5 units of time.
            float terrorValue = 0f;
            switch (terrorState)
            {
                case -1:
                    {
                        terrorValue = _config.TerrorLoss;
                        break;
                    }
                case 1:
                    {
                        terrorValue = _config.BaseTerrorGain;
                        break;
                    }
                case 2:
                    {
                        terrorValue = _config.MedTerrorGain;
                        break;
                    }
                case 3:
                    {
                        terrorValue = _config.MaxTerrorGain;
                        break;
                    }
            }

            _terrorState = terrorState;
            if (terrorState != 0)
            {
                // The bank is shared across states and not reset when the state changes. It must
                // exceed 1 strictly; whole points are applied, negated for state -1, and the
                // fraction kept.
                TerrorBank += deltaTime * (1f / terrorValue);
                if (TerrorBank > 1f)
                {
                    TerrorIncrease(terrorState == -1 ? (int)-TerrorBank : (int)TerrorBank);
                    TerrorBank = TerrorBank % 1f;
                }
            }
        }

        /// <summary>
        /// Adds to Terror and turns each full hundred above 100 into Condition levels. Example: 95
        /// + 8 = 103 gives Condition +1 and Terror 3; exactly 100 stays 100. Results below 0 clamp
        /// to 0.
        /// </summary>
        public void TerrorIncrease(int terrorIncrease)
        {
            int terrorVal = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror()) + terrorIncrease;
            int madnessInc = 0;
            if (terrorVal > 100)
            {
                madnessInc = terrorVal / 100;
                terrorVal = terrorVal % 100;
            }

            if (terrorVal < 0)
            {
                terrorVal = 0;
            }

            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Terror(), terrorVal);
            if (madnessInc != 0)
            {
                _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Condition(), madnessInc);
            }
        }

        public void ResetTerror()
        {
        }

        /// <summary>
        /// Includes the crew and lights escalation from the last TerrorIncrease call.
        /// </summary>
        public int GetTerrorState()
        {
            return _terrorState;
        }

        /// <summary>
        /// The value is used directly as a multiplier in SupplyReduce, not divided by 100.
        /// </summary>
        public void SetHaloSuppliesModifier(float newPercent)
        {
            _haloSuppliesModifier = newPercent;
        }
    }
}

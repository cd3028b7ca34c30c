/*
 * Looks qualities up in the quality repository by the fixed ids in WellKnownQualityIds, with one
 * accessor per role and a list for the officer qualities. No result is cached in this class: every
 * call goes through to IQualityRepository.Get.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Finds the qualities the game refers to by role in the quality repository, by the ids in
    /// WellKnownQualityIds. A quality the content lacks comes back null.
    /// </summary>
    public class WellKnownQualityProvider : IWellKnownQualityProvider
    {
        private readonly IQualityRepository _qualityRepository;

        public WellKnownQualityProvider(IQualityRepository qualityRepository)
        {
            _qualityRepository = qualityRepository;
        }

        /// <summary>
        /// Every accessor below and Officers resolve their ids through this one method, so a change
        /// to how an id is resolved here reaches all of them.
        /// </summary>
        private Quality Get(int id)
        {
            return _qualityRepository.Get(id);
        }

        /// <summary>
        /// Each accessor does a fresh repository lookup on every call with its own id; a caller
        /// that uses a quality many times can keep the result instead of calling again.
        /// </summary>
        public Quality BankStorage() { return Get(WellKnownQualityIds.BankStorage); }
        public Quality Condition() { return Get(WellKnownQualityIds.Condition); }
        public Quality Crew() { return Get(WellKnownQualityIds.Crew); }
        public Quality CurrentLocomotive() { return Get(WellKnownQualityIds.CurrentLocomotive); }
        public Quality CyclopeanOwl() { return Get(WellKnownQualityIds.CyclopeanOwl); }
        public Quality Date() { return Get(WellKnownQualityIds.Date); }
        public Quality EngineProblems() { return Get(WellKnownQualityIds.EngineProblems); }
        public Quality Fuel() { return Get(WellKnownQualityIds.Fuel); }
        public Quality GrantedOwl() { return Get(WellKnownQualityIds.GrantedOwl); }
        public Quality GrantedRabbit() { return Get(WellKnownQualityIds.GrantedRabbit); }
        public Quality Hearts() { return Get(WellKnownQualityIds.Hearts); }
        public Quality Hull() { return Get(WellKnownQualityIds.Hull); }
        public Quality Hunger() { return Get(WellKnownQualityIds.Hunger); }
        public Quality HungerPangs() { return Get(WellKnownQualityIds.HungerPangs); }
        public Quality Iron() { return Get(WellKnownQualityIds.Iron); }
        public Quality KeyOfDreams() { return Get(WellKnownQualityIds.KeyOfDreams); }
        public Quality Level() { return Get(WellKnownQualityIds.Level); }
        public Quality LevelSpend() { return Get(WellKnownQualityIds.LevelSpend); }
        public Quality MaxHold() { return Get(WellKnownQualityIds.MaxHold); }
        public Quality MaxHull() { return Get(WellKnownQualityIds.MaxHull); }
        public Quality Mirrors() { return Get(WellKnownQualityIds.Mirrors); }
        public Quality ObviouslyDeliciousRabbit() { return Get(WellKnownQualityIds.ObviouslyDeliciousRabbit); }
        public Quality OccupiedHold() { return Get(WellKnownQualityIds.OccupiedHold); }
        public Quality Quarters() { return Get(WellKnownQualityIds.Quarters); }
        public Quality Scout() { return Get(WellKnownQualityIds.Scout); }
        public Quality Sovereigns() { return Get(WellKnownQualityIds.Sovereigns); }
        public Quality Supplies() { return Get(WellKnownQualityIds.Supplies); }
        public Quality SupplyConsumption() { return Get(WellKnownQualityIds.SupplyConsumption); }
        public Quality Terror() { return Get(WellKnownQualityIds.Terror); }
        public Quality Veils() { return Get(WellKnownQualityIds.Veils); }

        public IList<Quality> Officers()
        {
            // Unlike the single accessors, officer qualities that are not found are filtered out
            // rather than returned as null. The list can therefore be shorter than
            // WellKnownQualityIds.Officers, or empty, but never contains nulls. Its order follows
            // the id list, and a new list is built on each call.
            return WellKnownQualityIds.Officers.Select(Get).Where(x => x != null).ToList();
        }
    }
}

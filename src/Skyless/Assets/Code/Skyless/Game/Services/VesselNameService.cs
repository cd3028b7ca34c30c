/*
 * Keeps two shuffled pools of vessel names, one per name list, and hands out a name by removing
 * the first entry of the pool that the vessel type maps to. InitVesselNameService fills both
 * pools, and a pool found empty when a name is requested is refilled from its full list in a new
 * order, so a name repeats only after its list is used up. Names given back return to a pool
 * chosen by their prefix.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Hands out the stock vessel names without repeats while any are left: Tackety names ("UCE")
    /// for Tackety vessels, London names ("HML") for London's, either for a wreck. A name given
    /// back can be handed out again; when a list runs out it starts over.
    /// </summary>
    public class VesselNameService : IVesselNameService
    {
        private readonly IRandomUtility _randomUtility;
        private readonly List<string> _tackety = new List<string>();
        private readonly List<string> _london = new List<string>();

        public VesselNameService(IRandomUtility randomUtility)
        {
            _randomUtility = randomUtility;
        }

        public void InitVesselNameService()
        {
            Refill(_tackety, VesselNames.Tackety);
            Refill(_london, VesselNames.London);
        }

        private void Refill(List<string> pool, string[] names)
        {
            pool.Clear();
            // Distinct drops duplicate entries before shuffling, so one pass through a pool yields
            // each name once.
            pool.AddRange(_randomUtility.OrderByRandom(names.Distinct()));
        }

        private List<string> PoolFor(NamedVesselType type)
        {
            switch (type)
            {
                case NamedVesselType.TacketyScout:
                    return _tackety;
                case NamedVesselType.EnduringDreadnought:
                case NamedVesselType.GloriousDreadnought:
                    return _london;
                case NamedVesselType.Wreck:
                    // A wreck draws from whichever pool a random bool picks on that call.
                    return _randomUtility.RandomBool() ? _tackety : _london;
                default:
                    return null;
            }
        }

        public bool CanDisplayType(NamedVesselType type)
        {
            return type == NamedVesselType.TacketyScout || type == NamedVesselType.EnduringDreadnought
                   || type == NamedVesselType.GloriousDreadnought || type == NamedVesselType.Wreck;
        }

        public string ReturnNameForType(NamedVesselType type)
        {
            var pool = PoolFor(type);
            // Types with no pool get an empty string instead of a name.
            if (pool == null)
                return string.Empty;
            if (pool.Count == 0)
                Refill(pool, pool == _tackety ? VesselNames.Tackety : VesselNames.London);
            var name = pool[0];
            pool.RemoveAt(0);
            return name;
        }

        public string ReturnBackerVesselName(NamedVesselType type)
        {
            return ReturnNameForType(type);
        }

        public void RelinquishVesselName(NamedVesselType type, string vesselName)
        {
            if (string.IsNullOrEmpty(vesselName))
                return;
            // The pool comes from the name's prefix, not from the type; a name with neither prefix
            // is dropped, and one already in its pool is not added twice.
            var pool = vesselName.StartsWith("UCE") ? _tackety : vesselName.StartsWith("HML") ? _london : null;
            if (pool != null && !pool.Contains(vesselName))
                pool.Add(vesselName);
        }
    }
}

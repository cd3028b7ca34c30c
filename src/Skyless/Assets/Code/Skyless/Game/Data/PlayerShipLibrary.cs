using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Skyless.Assets.Code.Skyless.Game.Player;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    /// <summary>
    /// The locomotives the player can own, read from the ship list under Resources: each entry
    /// names a locomotive prefab and gives the values of its LocomotiveProperties (its quality id
    /// and slot counts), which are written onto the prefab so every copy made from it has them.
    /// </summary>
    public class PlayerShipLibrary : IPlayerShipLibrary
    {
        public const string LibraryPath = "Player Ship Library";
        public const string LocomotivesPath = "Prefabs/Player/Locomotives/";

        private List<LocomotiveProperties> _ships;

        public IEnumerable<LocomotiveProperties> PlayerShips
        {
            get { return _ships ?? (_ships = Load()); }
        }

        private static List<LocomotiveProperties> Load()
        {
            var ships = new List<LocomotiveProperties>();
            var library = Resources.Load<TextAsset>(LibraryPath);
            if (library == null)
                return ships;
            foreach (var entry in JObject.Parse(library.text)["Ships"])
            {
                var prefab = Resources.Load<GameObject>(LocomotivesPath + (string)entry["Prefab"]);
                var properties = prefab == null ? null : prefab.GetComponent<LocomotiveProperties>();
                if (properties == null)
                {
                    Debug.LogWarning("Locomotive prefab missing: " + entry["Prefab"]);
                    continue;
                }
                JsonUtility.FromJsonOverwrite(entry["Properties"].ToString(), properties);
                ships.Add(properties);
            }
            return ships;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Interfaces.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    /// <summary>
    /// The equipment the player can fit: one Equipment object per quality of a slot's kind, made
    /// the first time it is asked for and kept. An item with a view of its own under
    /// Prefabs/Equipment (a weapon's Armament, naming its quality id) is that view.
    /// </summary>
    public class EquipmentLibrary : IEquipmentLibrary
    {
        public static readonly Category[] SlotCategories =
        {
            Category.Weapon, Category.SmallWeapon, Category.LargeWeapon, Category.Plating,
            Category.Auxiliary, Category.Bridge, Category.Scout
        };

        public const string ViewsPath = "Prefabs/Equipment";

        private readonly IQualityRepository _qualityRepository;
        private readonly Dictionary<int, Equipment> _equipment = new Dictionary<int, Equipment>();
        private Dictionary<int, Equipment> _views;

        public EquipmentLibrary(IQualityRepository qualityRepository)
        {
            _qualityRepository = qualityRepository;
        }

        public IEnumerable<IEquipment> Equipment
        {
            get
            {
                foreach (var pair in _equipment)
                {
                    if (pair.Value != null)
                        yield return pair.Value;
                }
            }
        }

        /// <summary>
        /// Null for an unknown quality or one that cannot be fitted.
        /// </summary>
        public IEquipment GetByQualityId(int qualityId)
        {
            Equipment equipment;
            if (_equipment.TryGetValue(qualityId, out equipment) && equipment != null)
                return equipment;
            var quality = _qualityRepository.Get(qualityId);
            if (quality == null || !SlotCategories.Contains(quality.Category))
                return null;
            if (_views == null)
                _views = Resources.LoadAll<GameObject>(ViewsPath).Select(x => x.GetComponent<Equipment>())
                    .Where(x => x != null).ToDictionary(x => x.QualityId);
            if (!_views.TryGetValue(qualityId, out equipment))
            {
                var gameObject = new GameObject("Equipment " + quality.Name);
                Object.DontDestroyOnLoad(gameObject);
                equipment = gameObject.AddComponent<Equipment>();
            }
            equipment.QualityId = qualityId;
            equipment.AssociatedQuality = quality;
            _equipment[qualityId] = equipment;
            return equipment;
        }
    }
}

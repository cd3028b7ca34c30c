using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Makes the successor of a captain whose story ended, with what the legacy screen shows them
    /// inherit: the lineage, its chart (as of the last major save), the locomotive, whole, and its
    /// fittings (a defeated captain loses one fitting), the bank's holdings, the captain's
    /// sovereigns, their affiliation qualities, their heirlooms, and the experience the level table
    /// grants on death.
    /// </summary>
    public class LegacyService : ILegacyService
    {
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IQualityRepository _qualityRepository;
        private readonly IStoryFormatter _storyFormatter;
        private readonly ICharacterProgressionService _progressionService;
        private readonly IRandomUtility _randomUtility;
        private int _moneyInherited;

        /// <summary>
        /// The tag of the qualities handed down as heirlooms (as the legacy screen spells it).
        /// </summary>
        private const string Heirloom = "Hierloom";

        public LegacyService(IWellKnownQualityProvider wellKnownQualityProvider, IQualityRepository qualityRepository,
            IStoryFormatter storyFormatter, ICharacterProgressionService progressionService, IRandomUtility randomUtility)
        {
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _qualityRepository = qualityRepository;
            _storyFormatter = storyFormatter;
            _progressionService = progressionService;
            _randomUtility = randomUtility;
        }

        public SkylessCharacter LegacyCharacter { get; private set; }

        public void CreateNewLegacyCharacter(SkylessCharacter lastMajorSave, SkylessCharacter oldCharacter)
        {
            var chart = lastMajorSave ?? oldCharacter;
            var heir = new SkylessCharacter
            {
                Name = oldCharacter.Name,
                LegacyMode = oldCharacter.LegacyMode,
                LineageFolderName = oldCharacter.LineageFolderName,
                FirstCaptain = false,
                Setting = chart.Setting,
                CurrentArea = chart.CurrentArea,
                GeneratedWorld = chart.GeneratedWorld
            };

            var locomotiveSlot = oldCharacter.GetPossession(_wellKnownQualityProvider.CurrentLocomotive());
            if (locomotiveSlot != null && locomotiveSlot.EquippedPossession != null)
            {
                heir.AcquireQualityAtExplicitLevel(locomotiveSlot.EquippedPossession.AssociatedQuality, 1);
                heir.EquipThing(locomotiveSlot.EquippedPossession.AssociatedQuality);
                // As a new captain does, the successor sets out with the hull whole.
                heir.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(),
                    heir.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()));
            }
            foreach (var slot in oldCharacter.Slots)
            {
                heir.Slots.Add(new Slot(slot.Category, slot.Type) { EquipmentQualityId = slot.EquipmentQualityId, EquippedItem = slot.EquippedItem });
                if (slot.EquippedItem != null)
                    heir.AcquireQuality(slot.EquippedItem.AssociatedQuality, 1);
            }
            heir.AvailableSlots = heir.Slots.ToList();
            foreach (var banked in oldCharacter.BankedItems)
                heir.BankedItems[banked.Key] = banked.Value;

            foreach (var heirloom in oldCharacter.QualitiesPossessedList.Where(x => x.AssociatedQuality != null && x.AssociatedQuality.Tag == Heirloom))
                heir.AcquireQualityAtExplicitLevel(heirloom.AssociatedQuality, heirloom.Level);

            _moneyInherited = oldCharacter.GetUnmodifiedQualityLevel(_wellKnownQualityProvider.Sovereigns());
            if (_moneyInherited > 0)
                heir.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Sovereigns(), _moneyInherited);

            var level = _progressionService.GetLevelGivenExp(oldCharacter.Experience);
            heir.Experience = level == null ? 0 : level.ExpOnDeath;
            LegacyCharacter = heir;
        }

        /// <summary>
        /// When removeSlot is set, one fitting, drawn at random, is lost to the successor; that
        /// slot of the old captain is returned (null when nothing is lost).
        /// </summary>
        public Slot CalculateNewEquipment(SkylessCharacter oldCharacter, bool removeSlot)
        {
            if (!removeSlot)
                return null;
            var fitted = oldCharacter.AvailableSlots.Where(x => x.EquippedItem != null).ToList();
            var lost = _randomUtility.RandomTake(fitted);
            if (lost == null || LegacyCharacter == null)
                return lost;
            var heirSlot = LegacyCharacter.Slots.FirstOrDefault(x => x.Category == lost.Category && x.Type == lost.Type && x.EquipmentQualityId == lost.EquipmentQualityId);
            if (heirSlot != null)
            {
                LegacyCharacter.AcquireQuality(heirSlot.EquippedItem.AssociatedQuality, -1);
                heirSlot.EquippedItem = null;
                heirSlot.EquipmentQualityId = 0;
            }
            return lost;
        }

        /// <summary>
        /// The successor gets each of the affiliation's qualities the captain had.
        /// </summary>
        public List<PossessionPresentation> CalculateInheritanceForAff(SkylessCharacter oldCharacter, AffiliationQualities affiliationQualities)
        {
            var inherited = new List<PossessionPresentation>();
            foreach (var id in affiliationQualities.Qualities)
            {
                var quality = _qualityRepository.Get(id);
                var level = oldCharacter.GetUnmodifiedQualityLevel(id);
                if (quality == null || level <= 0)
                    continue;
                LegacyCharacter.AcquireQualityAtExplicitLevel(quality, level);
                inherited.Add(new PossessionPresentation(new CharacterQPossession { AssociatedQuality = quality, Level = level }, LegacyCharacter, _storyFormatter));
            }
            return inherited;
        }

        public string CalculateMoneyInherited(SkylessCharacter oldCharacter)
        {
            return _moneyInherited + " " + _wellKnownQualityProvider.Sovereigns().Name;
        }

        public string CalculateExpEarned(SkylessCharacter oldCharacter)
        {
            return (LegacyCharacter == null ? 0 : LegacyCharacter.Experience) + " Experience";
        }
    }
}

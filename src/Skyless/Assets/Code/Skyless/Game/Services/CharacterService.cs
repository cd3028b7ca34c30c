using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Creates, holds, saves and loads the current character, and answers questions about what it
    /// possesses. A save at a major port is kept apart from the save made at every dock: Save(true)
    /// writes both, Save(false) only the latter, so the most recent save is always the minor one.
    /// </summary>
    public class CharacterService : ICharacterService
    {
        private const int RecentHiddenMustEventsKept = 10;

        private readonly ICharacterRepository _characterRepository;
        private readonly IQualityRepository _qualityRepository;
        private readonly ISettingRepository _settingRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterObservable _characterObservable;
        private readonly IStoryFormatter _storyFormatter;
        private readonly IConfiguration _config;
        private readonly IEquipmentService _equipmentService;
        private readonly IEquipmentLibrary _equipmentLibrary;
        private readonly IPlayerShipService _playerShipService;
        private readonly IPlayerShipLibrary _playerShipLibrary;
        private readonly IWorldGenerator _worldGenerator;

        private SkylessCharacter _currentCharacter;

        public CharacterService(ICharacterRepository characterRepository, IQualityRepository qualityRepository,
            ISettingRepository settingRepository, IAreaRepository areaRepository,
            IWellKnownQualityProvider wellKnownQualityProvider, ICharacterObservable characterObservable,
            IStoryFormatter storyFormatter, IConfiguration config, IEquipmentService equipmentService,
            IEquipmentLibrary equipmentLibrary, IPlayerShipService playerShipService,
            ICharacterUpdateHandler characterUpdateHandler, IWorldGenerator worldGenerator, IPlayerShipLibrary playerShipLibrary)
        {
            _characterRepository = characterRepository;
            _qualityRepository = qualityRepository;
            _settingRepository = settingRepository;
            _areaRepository = areaRepository;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterObservable = characterObservable;
            _storyFormatter = storyFormatter;
            _config = config;
            _equipmentService = equipmentService;
            _equipmentLibrary = equipmentLibrary;
            _playerShipService = playerShipService;
            _playerShipLibrary = playerShipLibrary;
            _worldGenerator = worldGenerator;
            // Both need the character service, which needs them: they are given it here.
            _equipmentService.Initialise(this);
            characterUpdateHandler.Initialise(this, equipmentService);
        }

        /// <summary>
        /// Where a lineage's last captain stood at their last major save.
        /// </summary>
        public class LegacyLocationData
        {
            public string RegionId;
            public string PortId;
            public string LocationName;
        }

        public SkylessCharacter CurrentCharacter
        {
            get { return _currentCharacter; }
        }

        public void SetCurrentCharacter(SkylessCharacter character)
        {
            if (_currentCharacter != null && _currentCharacter != character)
                _currentCharacter.Observer = null;
            _currentCharacter = character;
            if (character != null)
                character.Observer = _characterObservable;
        }

        public void Save(bool majorPort)
        {
            if (_currentCharacter == null)
                return;
            _characterRepository.Save(_currentCharacter, false);
            if (majorPort)
                _characterRepository.Save(_currentCharacter, true);
        }

        public SkylessCharacter CreateCharacter(string characterName, bool legacyMode = false)
        {
            var character = new SkylessCharacter
            {
                Name = characterName,
                LegacyMode = legacyMode,
                FirstCaptain = true,
                LineageFolderName = MakeLineageFolderName(characterName),
                Status = CharacterStatus.Active,
                GeneratedWorld = _worldGenerator.GenerateNewWorld(),
                Setting = _settingRepository.Get(_config.HighWildernessSettingId),
                CurrentArea = _areaRepository.Get(_config.HighWildernessAreaId)
            };
            SetCurrentCharacter(character);
            // The starting locomotive, so that the new captain has one to fly (CreateLocomotive).
            var locomotive = _qualityRepository.Get(WellKnownQualityIds.StartingLocomotive);
            if (locomotive != null)
            {
                character.AcquireQualityAtExplicitLevel(locomotive, 1);
                character.EquipThing(locomotive);
                // A new captain sets out with the hull whole: as LocomotiveService's train limits
                // do for a locomotive taken on later, hull starts at the maximum it gives.
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(),
                    character.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()));
            }
            return character;
        }

        public void CreateNewSave(string characterName, bool legacyMode)
        {
            CreateCharacter(characterName, legacyMode);
            Save(true);
        }

        private static string MakeLineageFolderName(string characterName)
        {
            var name = new string((characterName ?? string.Empty).Where(char.IsLetterOrDigit).ToArray());
            return (name.Length == 0 ? "captain" : name) + "_" + DateTime.Now.Ticks;
        }

        /// <summary>
        /// Keeps the current captain's portrait under the given lineage folder as well.
        /// </summary>
        public void SaveAvatar(string lineageFolderName)
        {
            if (_currentCharacter == null)
                return;
            var avatar = LoadAvatar(_currentCharacter.LineageFolderName);
            if (avatar != null)
                _characterRepository.SaveAvatar(lineageFolderName, avatar);
        }

        public Texture2D LoadAvatar(string lineageFolderName)
        {
            return _characterRepository.ReturnAvatarImage(lineageFolderName);
        }

        public void LoadSave(string lineageFolderName, bool majorSave = false)
        {
            var character = GetSave(lineageFolderName, majorSave);
            if (character == null)
                throw new InvalidOperationException("No save found for " + lineageFolderName);
            SetCurrentCharacter(character);
        }

        public void LoadMostRecentSave()
        {
            LoadSave(_characterRepository.GetMostRecentSaveName(), false);
        }

        public void AttemptToLoadSave(SaveFileSnippet saveSnippet)
        {
            LoadSave(saveSnippet.LineageFolderName, false);
        }

        public SkylessCharacter GetSave(string lineageFolderName, bool majorSave)
        {
            if (string.IsNullOrEmpty(lineageFolderName))
                return null;
            var character = _characterRepository.Load(lineageFolderName, majorSave);
            if (character != null)
                Relink(character);
            return character;
        }

        /// <summary>
        /// The lineage's last major save.
        /// </summary>
        public SkylessCharacter GetMostRecentSave()
        {
            return GetSave(_characterRepository.GetMostRecentSaveName(), true);
        }

        /// <summary>
        /// A loaded character holds copies of the content it refers to; these are swapped for the
        /// content's own qualities, setting and area.
        /// </summary>
        private void Relink(SkylessCharacter character)
        {
            foreach (var possession in character.QualitiesPossessedList.Where(x => x.AssociatedQuality != null))
                possession.AssociatedQuality = _qualityRepository.Get(possession.AssociatedQuality.Id) ?? possession.AssociatedQuality;
            foreach (var banked in character.BankedItems.ToList())
            {
                var quality = _qualityRepository.Get(banked.Key.Id);
                if (quality == null)
                    continue;
                character.BankedItems.Remove(banked.Key);
                character.BankedItems[quality] = banked.Value;
            }
            // A save whose world was dropped (ICharacterRepository.RegenerateWorld) gets a new one.
            if (character.GeneratedWorld == null || character.GeneratedWorld.GetCurrentRegion() == null)
            {
                character.GeneratedWorld = _worldGenerator.GenerateNewWorld();
                character.CurrentSkylessScene = null;
            }
            if (character.Setting != null)
                character.Setting = _settingRepository.Get(character.Setting.Id) ?? character.Setting;
            if (character.CurrentArea != null)
                character.CurrentArea = _areaRepository.Get(character.CurrentArea.Id) ?? character.CurrentArea;
            foreach (var slot in character.Slots.Where(x => x.EquipmentQualityId != 0))
                slot.EquippedItem = _equipmentLibrary.GetByQualityId(slot.EquipmentQualityId);
            character.AvailableSlots = character.Slots.ToList();
        }

        private PossessionPresentation Present(IQPossession possession)
        {
            return new PossessionPresentation(possession, _currentCharacter, _storyFormatter);
        }

        private IEnumerable<CharacterQPossession> Held()
        {
            return _currentCharacter.QualitiesPossessedList.Where(x => x.AssociatedQuality != null && x.Level > 0);
        }

        /// <summary>
        /// The item equipped into the slot quality, or null when nothing is.
        /// </summary>
        public PossessionPresentation GetEquippedQuality(Quality quality)
        {
            var slot = _currentCharacter.GetPossession(quality);
            if (slot == null || slot.EquippedPossession == null || slot.EquippedPossession.AssociatedQuality == null)
                return null;
            return Present(slot.EquippedPossession);
        }

        /// <summary>
        /// The possessions that can be equipped into the slot quality.
        /// </summary>
        public List<PossessionPresentation> GetPossessionsForSlot(Quality quality)
        {
            return Held().Where(x => x.AssociatedQuality.AssignToSlot == quality).Select(Present).ToList();
        }

        /// <summary>
        /// The character's possession of the quality; level 0 when it has none.
        /// </summary>
        public PossessionPresentation GetQuality(Quality quality)
        {
            var possession = _currentCharacter.GetPossession(quality);
            if (possession != null)
                return Present(possession);
            return Present(new BaseQPossession { AssociatedQuality = quality, EffectiveLevelModifier = _currentCharacter.GetEffectiveQualityLevel(quality) });
        }

        public List<PossessionPresentation> GetPossessionsForCategories(params Category[] categories)
        {
            return Held().Where(x => categories.Contains(x.AssociatedQuality.Category)).Select(Present).ToList();
        }

        public List<PossessionPresentation> CreatePossessionPresentationForUnslottedEquipment(Dictionary<int, int> unslottedEquipment)
        {
            var list = new List<PossessionPresentation>();
            foreach (var pair in unslottedEquipment)
            {
                var quality = _qualityRepository.Get(pair.Key);
                if (quality != null)
                    list.Add(Present(new BaseQPossession { AssociatedQuality = quality, Level = pair.Value }));
            }
            return list;
        }

        /// <summary>
        /// A quest's objectives are the qualities tagged with the quest quality's id.
        /// </summary>
        public List<PossessionPresentation> GetObjectivesForQuest(int questId)
        {
            var tag = questId.ToString();
            return Held().Where(x => x.AssociatedQuality.Tag == tag).Select(Present).ToList();
        }

        /// <summary>
        /// The facets the captain has chosen on the character progression screen.
        /// </summary>
        public List<PossessionPresentation> GetCharacterFacets()
        {
            return GetPossessionsForCategories(Category.Facet);
        }

        /// <summary>
        /// The weapon fitted in the weapon slot of that rank, or null.
        /// </summary>
        public IEquipment GetArmament(SlotType type)
        {
            var slot = _currentCharacter.AvailableSlots.FirstOrDefault(x => x.IsForWeapon() && x.Type == type && x.EquippedItem != null);
            return slot == null ? null : slot.EquippedItem;
        }

        public LegacyLocationData ReturnLegacyLocationData(string lineageFolder)
        {
            var save = GetSave(lineageFolder, true);
            if (save == null || save.GeneratedWorld == null)
                return null;
            return new LegacyLocationData
            {
                RegionId = save.GeneratedWorld.CurrentRegionId,
                PortId = save.GeneratedWorld.CurrentPortId,
                LocationName = save.GeneratedWorld.LocationName
            };
        }

        /// <summary>
        /// Gives the character exactly the slots its locomotive has: one per slot of each kind,
        /// ranked Primary, Secondary, Tertiary. Slots the locomotive lacks are dropped with what
        /// was fitted in them.
        /// </summary>
        public void EnsureCorrectSlotsAreActive()
        {
            var locomotive = GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            var slots = new List<Slot>();
            foreach (var category in new[] { Category.SmallWeapon, Category.LargeWeapon, Category.Plating, Category.Auxiliary, Category.Bridge, Category.Scout })
            {
                var count = locomotive == null ? 0 : _playerShipService.ReturnSlotCategoryCount(locomotive.QualityId, category);
                var existing = _currentCharacter.Slots.Where(x => x.Category == category).OrderBy(x => x.Type).ToList();
                for (var i = 0; i < count; i++)
                    slots.Add(i < existing.Count ? existing[i] : new Slot(category, (SlotType)Math.Min(i + 1, (int)SlotType.Tertiary)));
            }
            _currentCharacter.Slots = slots;
            _currentCharacter.AvailableSlots = slots.ToList();
            _currentCharacter.UpdateEquipList();
        }

        /// <summary>
        /// Gives the character the weapons its locomotive carries (the ship list's Weapons) that it
        /// does not have, then fits its unfitted weapons into its empty weapon slots.
        /// </summary>
        public void AssignStartingWeapons()
        {
            EnsureCorrectSlotsAreActive();
            var locomotive = GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            var ship = locomotive == null ? null : _playerShipLibrary.PlayerShips.FirstOrDefault(x => x.QualityId == locomotive.QualityId);
            foreach (var carried in (ship == null ? new int[0] : ship.Weapons).GroupBy(x => x))
            {
                var weapon = _qualityRepository.Get(carried.Key);
                if (weapon != null && _currentCharacter.GetUnmodifiedQualityLevel(weapon) < carried.Count())
                    _currentCharacter.AcquireQualityAtExplicitLevel(weapon, carried.Count());
            }
            foreach (var slot in _currentCharacter.AvailableSlots.Where(x => x.IsForWeapon() && x.EquippedItem == null))
            {
                var weapon = _equipmentService.GetUnslottedEquipment(_currentCharacter)
                    .FirstOrDefault(x => slot.CanEquip(x.AssociatedQuality.Category));
                if (weapon != null)
                    _equipmentService.TryEquip(slot, weapon);
            }
        }

        /// <summary>
        /// Flags the lineage's latest save as awaiting the player's choice after a death, so that
        /// loading it asks how to go on.
        /// </summary>
        public void MarkPlayerAtDeathScreen(string lineageFolder)
        {
            var save = _characterRepository.Load(lineageFolder, false);
            if (save == null)
                return;
            save.AwaitingChoices = true;
            _characterRepository.Save(save, false);
        }

        public IEquipment ReturnScoutEquipment(SkylessCharacter character)
        {
            var slot = character.AvailableSlots.FirstOrDefault(x => x.Category == Category.Scout && x.EquippedItem != null);
            return slot == null ? null : slot.EquippedItem;
        }

        public IEquipment ReturnFirstSmallWeapon(SkylessCharacter character)
        {
            var slot = character.AvailableSlots.FirstOrDefault(x => x.Category == Category.SmallWeapon && x.EquippedItem != null);
            return slot == null ? null : slot.EquippedItem;
        }

        public void AddRecentHiddenMustEvent(string title)
        {
            var recent = _currentCharacter.RecentHiddenMustEvents;
            recent.Add(title);
            while (recent.Count > RecentHiddenMustEventsKept)
                recent.RemoveAt(0);
        }
    }
}

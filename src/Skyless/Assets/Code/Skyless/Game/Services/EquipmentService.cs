/*
 * Manages which owned items sit in the character's slots, treating a slot's EquipmentQualityId as
 * the record of what it holds (0 for empty) and EquippedItem as the resolved library item. The
 * number of an item that can be fitted is the character's unmodified level of its quality minus
 * the slots already holding that id, and equip, unequip and verify all keep that count. Each
 * change updates the character's equip list and then notifies CharacterObservable. Initialise must
 * run before any method that reads the current character.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Fits the character's equipment into its locomotive's slots and takes it out again. An item
    /// can be fitted when it fits the slot's kind, the character has one of it not yet fitted
    /// elsewhere, and the character meets its requirements.
    /// </summary>
    public class EquipmentService : IEquipmentService
    {
        private readonly IEquipmentLibrary _equipmentLibrary;
        private readonly CharacterObservable _characterObservable;
        /// <summary>
        /// Set only by Initialise, not the constructor; until then every use of Character throws.
        /// </summary>
        private ICharacterService _characterService;

        public EquipmentService(IEquipmentLibrary equipmentLibrary, CharacterObservable characterObservable)
        {
            _equipmentLibrary = equipmentLibrary;
            _characterObservable = characterObservable;
        }

        public void Initialise(ICharacterService characterService)
        {
            _characterService = characterService;
        }

        /// <summary>
        /// Read on each access, so a character swapped in the character service is picked up
        /// without re-initialising.
        /// </summary>
        private SkylessCharacter Character
        {
            get { return _characterService.CurrentCharacter; }
        }

        public bool IsSlotCategory(Category cat)
        {
            return EquipmentLibrary.SlotCategories.Contains(cat);
        }

        /// <summary>
        /// One entry per item the character has and has not fitted.
        /// </summary>
        public IEnumerable<IEquipment> GetUnslottedEquipment(SkylessCharacter character)
        {
            var unslotted = new List<IEquipment>();
            foreach (var equipment in ReturnAllOwnedEquipment(character))
            {
                // Example: a level of 3 with 1 slot holding it gives 2 entries; a negative spare
                // adds none.
                var spare = character.GetUnmodifiedQualityLevel(equipment.AssociatedQuality)
                            - CurrentlySlottedQuantityGivenCharacterAndId(character, equipment.AssociatedQuality.Id);
                for (var i = 0; i < spare; i++)
                    unslotted.Add(equipment);
            }
            return unslotted;
        }

        public IEnumerable<IEquipment> ReturnAllOwnedEquipment(SkylessCharacter character)
        {
            // Drops possessions at level 0 or below, non-slot categories, and qualities the
            // library has no equipment for.
            return character.QualitiesPossessedList
                .Where(x => x.AssociatedQuality != null && x.Level > 0 && IsSlotCategory(x.AssociatedQuality.Category))
                .Select(x => _equipmentLibrary.GetByQualityId(x.AssociatedQuality.Id))
                .Where(x => x != null)
                .ToList();
        }

        public Result TryEquip(Slot slot, IEquipment equipment)
        {
            if (slot == null || equipment == null || equipment.AssociatedQuality == null)
                return Result.Failure("There is nothing to fit.");
            var character = Character;
            if (!slot.CanEquip(equipment.AssociatedQuality.Category))
                return Result.Failure(equipment.AssociatedQuality.Name + " does not fit that slot.");
            // The copy already in this slot counts as available, so refitting the same item into
            // its own slot passes. Example: level 1 with it fitted here gives 1 - 1 + 1 = 1.
            var fittedHere = slot.EquipmentQualityId == equipment.AssociatedQuality.Id ? 1 : 0;
            if (character.GetUnmodifiedQualityLevel(equipment.AssociatedQuality)
                - CurrentlySlottedQuantityGivenCharacterAndId(character, equipment.AssociatedQuality.Id) + fittedHere <= 0)
                return Result.Failure("You have no " + equipment.AssociatedQuality.Name + " left to fit.");
            if (!equipment.OpenFor(character))
                return Result.Failure("You do not meet the requirements of " + equipment.AssociatedQuality.Name + ".");

            // The old item is taken out first, so observers hear its unequip before the new equip.
            if (slot.EquippedItem != null)
                TryUnequip(slot);
            slot.EquippedItem = equipment;
            slot.EquipmentQualityId = equipment.AssociatedQuality.Id;
            character.UpdateEquipList();
            _characterObservable.EquipThing(equipment.AssociatedQuality);
            _characterObservable.EquipmentChange(slot);
            return Result.Success();
        }

        public Result TryUnequip(Slot slot)
        {
            if (slot == null || slot.EquippedItem == null)
                return Result.Failure("Nothing is fitted there.");
            // Captured before clearing the slot, because the notification below needs it.
            var item = slot.EquippedItem.AssociatedQuality;
            slot.EquippedItem = null;
            slot.EquipmentQualityId = 0;
            Character.UpdateEquipList();
            _characterObservable.UnequipThing(item);
            _characterObservable.EquipmentChange(slot);
            return Result.Success();
        }

        public IEnumerable<Slot> GetSlots()
        {
            return Character.AvailableSlots;
        }

        public int CurrentlySlottedQuantityGivenCharacterAndId(SkylessCharacter character, int id)
        {
            // Counts every slot in Slots, not just AvailableSlots; an id of 0 counts empty slots.
            return character.Slots.Count(x => x.EquipmentQualityId == id);
        }

        /// <summary>
        /// After a load or a change of locomotive: gives the character its locomotive's slots,
        /// finds each fitted item again, and takes out what the character no longer has.
        /// </summary>
        public void VerifyCharacterSlots()
        {
            // The slot set is made to match first, so the checks below run over the current slots.
            EnsureLocoAndCharacterSlotsMatch();
            var character = Character;
            foreach (var slot in character.Slots.Where(x => x.EquipmentQualityId != 0))
            {
                if (slot.EquippedItem == null)
                    slot.EquippedItem = _equipmentLibrary.GetByQualityId(slot.EquipmentQualityId);
                if (slot.EquippedItem == null
                    || character.GetUnmodifiedQualityLevel(slot.EquipmentQualityId) < CurrentlySlottedQuantityGivenCharacterAndId(character, slot.EquipmentQualityId))
                {
                    slot.EquippedItem = null;
                    slot.EquipmentQualityId = 0;
                    // Clearing here raises EquipmentChange only, not UnequipThing.
                    _characterObservable.EquipmentChange(slot);
                }
            }
            // Called once after all clearing, unlike the per-change calls in TryEquip and
            // TryUnequip.
            character.UpdateEquipList();
        }

        public void EnsureLocoAndCharacterSlotsMatch()
        {
            _characterService.EnsureCorrectSlotsAreActive();
        }

        public bool ScoutEquipped()
        {
            // Only AvailableSlots are checked, so a scout in a slot outside that list does not
            // count.
            return Character.AvailableSlots.Any(x => x.Category == Category.Scout && x.EquippedItem != null);
        }
    }
}

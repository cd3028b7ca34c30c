using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Game.Data;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    /// <summary>
    /// The game's services over the shipped content: a new captain's Deck Gun slotted where it fits and refused
    /// elsewhere, and a save made and loaded.
    /// </summary>
    public class GameServicesTests : InstalledGame
    {
        private const int Locomotive = 40;
        private const int DeckGun = 42;
        private readonly ICharacterService _characterService;

        public GameServicesTests()
        {
            _characterService = Get<ICharacterService>();
            _characterService.CreateCharacter("Tester");
            Character.AcquireQuality(Q(DeckGun), 1);
        }

        public override void Dispose()
        {
            foreach (var equipment in Get<IEquipmentLibrary>().Equipment.OfType<Component>())
                Object.DestroyImmediate(equipment.gameObject);
            base.Dispose();
        }

        private SkylessCharacter Character
        {
            get { return _characterService.CurrentCharacter; }
        }

        private Quality Q(int id)
        {
            return Get<IQualityRepository>().Get(id);
        }

        [Fact]
        public void EquipmentIsSlottedWhereItFitsAndRefusedElsewhere()
        {
            _characterService.EnsureCorrectSlotsAreActive();
            var equipment = Get<IEquipmentService>();
            equipment.Initialise(_characterService);
            var gun = equipment.GetUnslottedEquipment(Character).Single();
            var small = Character.AvailableSlots.Where(x => x.Category == Category.SmallWeapon).ToList();
            var plating = Character.AvailableSlots.Single(x => x.Category == Category.Plating);

            Assert.False(equipment.TryEquip(plating, gun).IsSuccess);
            Assert.True(equipment.TryEquip(small[0], gun).IsSuccess);
            Assert.False(equipment.TryEquip(small[1], gun).IsSuccess);
            Assert.Empty(equipment.GetUnslottedEquipment(Character));
            Assert.Same(gun, _characterService.GetArmament(SlotType.Primary));
            Assert.True(equipment.TryUnequip(small[0]).IsSuccess);
            Assert.False(equipment.TryUnequip(small[0]).IsSuccess);
        }

        [Fact]
        public void SavedCharacterLoadsBackWithItsHoldingsAndFittings()
        {
            Character.BankedItems[Q(50)] = 3;
            _characterService.AssignStartingWeapons();
            _characterService.Save(true);
            var folder = Character.LineageFolderName;

            _characterService.SetCurrentCharacter(null);
            _characterService.LoadMostRecentSave();

            Assert.Equal(folder, Character.LineageFolderName);
            Assert.Equal(3, Character.BankedItems[Q(50)]);
            Assert.Equal(Locomotive, _characterService.GetEquippedQuality(Get<Priderel.Core.Provider.IWellKnownQualityProvider>().CurrentLocomotive()).Id);
            Assert.Equal(DeckGun, Character.Slots.Single(x => x.EquippedItem != null).EquipmentQualityId);
            Assert.NotNull(_characterService.GetMostRecentSave());
        }
    }
}

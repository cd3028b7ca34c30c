using System;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Services;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Game.Data;
using UniRx;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>
    /// The game's services over the shipped content: a character made, a storylet played, fittings
    /// slotted, fuel and supplies used, a save made and loaded.
    /// </summary>
    public class GameServicesTests : IDisposable
    {
        private const int Locomotive = 40;
        private const int DeckGun = 42;

        private readonly GameObject _installerObject = new GameObject("DataInstaller");
        private readonly DiContainer _container = new DiContainer();
        private readonly string _previousDataPath = Application.persistentDataPath;
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Subject<long> _ticks = new Subject<long>();
        private readonly IQualityRepository _qualities;
        private readonly IWellKnownQualityProvider _wellKnown;
        private readonly CharacterObservable _observable;
        private readonly EquipmentLibrary _library;
        private readonly CharacterService _characterService;
        private readonly CharacterUpdateHandler _updateHandler;
        private readonly GameState _gameState = new GameState();
        private readonly IConfiguration _config = Resources.Load<Configuration>(GameInstaller.ConfigurationPath);

        public GameServicesTests()
        {
            Application.persistentDataPath = _dataPath;
            var installer = _installerObject.AddComponent<DataInstaller>();
            _container.Inject(installer);
            installer.InstallBindings();
            _container.Resolve<IRepositoryManager>().Initialise();

            _qualities = _container.Resolve<IQualityRepository>();
            _wellKnown = new WellKnownQualityProvider(_qualities);
            _observable = new CharacterObservable(_wellKnown);
            _library = new EquipmentLibrary(_qualities);
            _updateHandler = new CharacterUpdateHandler(_observable, _wellKnown, new Ticks(_ticks), _gameState, _config);
            _characterService = new CharacterService(_container.Resolve<ICharacterRepository>(), _qualities,
                _container.Resolve<ISettingRepository>(), _container.Resolve<IAreaRepository>(), _wellKnown, _observable,
                new StoryFormatter(_qualities), _config, new EquipmentService(_library, _observable), _library,
                new ShipSlots(), _updateHandler, new WorldGenerator(new WorldDataRepository(_config), null,
                    new Skyless.Assets.Code.Skyless.Utilities.Randomisation.RandomUtility(), null, _config, null, null, null, null, null), new PlayerShipLibrary());
            _characterService.CreateCharacter("Tester");
        }

        public void Dispose()
        {
            foreach (var equipment in _library.Equipment.OfType<Component>())
                UnityEngine.Object.DestroyImmediate(equipment.gameObject);
            UnityEngine.Object.DestroyImmediate(_installerObject);
            Application.persistentDataPath = _previousDataPath;
            if (Directory.Exists(_dataPath))
                Directory.Delete(_dataPath, true);
        }

        private SkylessCharacter Character
        {
            get { return _characterService.CurrentCharacter; }
        }

        private Quality Q(int id)
        {
            return _qualities.Get(id);
        }

        [Fact]
        public void StoryletBranchChosenAppliesItsResultsToTheCharacter()
        {
            Character.Setting = _container.Resolve<ISettingRepository>().Get(2);
            Character.MoveToArea(_container.Resolve<IAreaRepository>().Get(2));
            Character.AcquireQuality(_wellKnown.Sovereigns(), 10);
            var storylets = new StoryletService(_characterService, _container.Resolve<IEventRepository>(), new StoryFormatter(_qualities), _observable);

            Assert.Equal(2, storylets.GetStoryletsAvailableCount(Character.Setting, Character.CurrentArea));
            Assert.True(storylets.TryToBeginEvent(100).IsSuccess);
            Assert.False(storylets.TryToBeginEvent(200).IsSuccess);
            var chosen = storylets.TryGoToBranch(104);

            Assert.True(chosen.IsSuccess);
            Assert.Equal(5, Character.GetEffectiveQualityLevel(_wellKnown.Sovereigns()));
            Assert.Contains(chosen.Content, x => x.IsQualityMessage);
            Assert.Equal(105, storylets.GetResultEventAndMessages().Content.Key.Id);
            Assert.True(storylets.EndEvent().Content);
            Assert.False(storylets.TryGoToBranch(104).IsSuccess);
        }

        [Fact]
        public void EquipmentIsSlottedWhereItFitsAndRefusedElsewhere()
        {
            Character.AcquireQualityAtExplicitLevel(Q(Locomotive), 1);
            Character.EquipThing(Q(Locomotive));
            Character.AcquireQuality(Q(DeckGun), 1);
            _characterService.EnsureCorrectSlotsAreActive();
            var equipment = new EquipmentService(_library, _observable);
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
        public void SuppliesAndFuelAreUsedUpOverTime()
        {
            Character.AcquireQuality(_wellKnown.Supplies(), 2);
            Character.AcquireQuality(_wellKnown.Fuel(), 1);
            Character.SupplyConsumption = 50;
            Character.PercentageThroughSupply = 0.2f;

            _ticks.OnNext(0);
            Assert.Equal(1, Character.GetEffectiveQualityLevel(_wellKnown.Supplies()));
            Assert.Equal(1f, Character.PercentageThroughSupply);

            _updateHandler.FuelReduction(_config.BaseFuelTime + 1);
            Assert.False(Character.HasQualityAtAll(_wellKnown.Fuel()));
            Assert.Equal(1f, Character.PercentageThroughFuel);
            _updateHandler.FuelReduction(_config.BaseFuelTime + 1);
            Assert.Equal(0f, Character.PercentageThroughFuel);
        }

        [Fact]
        public void SavedCharacterLoadsBackWithItsHoldingsAndFittings()
        {
            Character.AcquireQualityAtExplicitLevel(Q(Locomotive), 1);
            Character.EquipThing(Q(Locomotive));
            Character.AcquireQuality(Q(DeckGun), 1);
            Character.BankedItems[Q(50)] = 3;
            _characterService.AssignStartingWeapons();
            _characterService.Save(true);
            var folder = Character.LineageFolderName;

            _characterService.SetCurrentCharacter(null);
            _characterService.LoadMostRecentSave();

            Assert.Equal(folder, Character.LineageFolderName);
            Assert.Equal(3, Character.BankedItems[Q(50)]);
            Assert.Equal(Locomotive, _characterService.GetEquippedQuality(_wellKnown.CurrentLocomotive()).Id);
            Assert.Equal(DeckGun, Character.Slots.Single(x => x.EquippedItem != null).EquipmentQualityId);
            Assert.NotNull(_characterService.GetMostRecentSave());
        }

        private class Ticks : ITime
        {
            public Ticks(IObservable<long> ticks) { WhenTicks = ticks; }
            public IObservable<long> WhenTicks { get; private set; }
        }

        /// <summary>
        /// Every locomotive has two small weapon slots and one of each other kind.
        /// </summary>
        private class ShipSlots : IPlayerShipService
        {
            public Sprite ReturnShipBlueprint(int shipQualityId) { return null; }
            public string ReturnShipPrefabName(int shipQualityId) { return "defaultship"; }
            public int ReturnSlotCategoryCount(int qualityId, Category cat) { return cat == Category.SmallWeapon ? 2 : 1; }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Skyless.Game.Data;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    public class ContentTests : IDisposable
    {
        private readonly GameObject _installerObject = new GameObject("DataInstaller");
        private readonly DiContainer _container = new DiContainer();
        private readonly string _previousDataPath = Application.persistentDataPath;
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "content-tests-" + Guid.NewGuid().ToString("N"));

        public ContentTests()
        {
            var installer = _installerObject.AddComponent<DataInstaller>();
            _container.Inject(installer);
            installer.InstallBindings();
            Application.persistentDataPath = _dataPath;
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_installerObject);
            Application.persistentDataPath = _previousDataPath;
            if (Directory.Exists(_dataPath))
            {
                Directory.Delete(_dataPath, true);
            }
        }

        private T Get<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// The title screen's resources path: each slug's text asset, read into the manager.
        /// </summary>
        private void LoadThroughResources()
        {
            var manager = Get<IRepositoryManager>();
            var readers = new Dictionary<string, BinaryReader>();
            foreach (var slug in manager.ReturnRespositorySlugs())
            {
                var request = Resources.LoadAsync<TextAsset>(JsonSerializationService.ContentFolder + "/" + slug);
                Assert.True(request.isDone);
                readers.Add(slug, new BinaryReader(new MemoryStream(((TextAsset)request.asset).bytes)));
            }
            var loaded = false;
            manager.InitialiseForResources(() => loaded = true, readers);
            Assert.True(loaded);
            Assert.True(manager.Ready);
        }

        [Fact]
        public void ResourcesPathLoadsQualitiesEventsAndShops()
        {
            LoadThroughResources();
            var qualities = Get<IQualityRepository>();
            var fuel = qualities.Get(WellKnownQualityIds.Fuel);
            Assert.Equal("Fuel", fuel.Name);
            Assert.Same(fuel, qualities.GetByName("Fuel"));

            var storylet = Get<IEventRepository>().Get(100);
            Assert.Equal(2, storylet.ChildBranches.Count);
            var talk = storylet.ChildBranches[0];
            Assert.Same(qualities.Get(WellKnownQualityIds.Mirrors), talk.Challenges.Single().AssociatedQuality);
            Assert.Same(talk, talk.FailureEvent.ParentBranch);
            Assert.Same(talk.DefaultEvent, Get<IEventRepository>().Get(talk.DefaultEvent.Id));
            Assert.Same(Get<ISettingRepository>().Get(2), storylet.Setting);

            var exchange = Get<IExchangeRepository>().Get(Get<ISettingRepository>().Get(2).Exchange.Id);
            var shipyard = exchange.Shops.Single(x => x.Name == "Shipyard");
            var locomotive = shipyard.Availabilities.First().Quality;
            Assert.Same(qualities.Get(WellKnownQualityIds.CurrentLocomotive), locomotive.AssignToSlot);
            Assert.Same(qualities.Get(WellKnownQualityIds.Sovereigns), shipyard.Availabilities.First().PurchaseQuality);
            Assert.Same(exchange, shipyard.Exchange);
            Assert.NotNull(Get<IPersonaRepository>().Get(8596));
        }

        [Fact]
        public void SavedCharacterLoadsWithItsPossessions()
        {
            LoadThroughResources();
            var qualities = Get<IQualityRepository>();
            var locomotive = qualities.Get(40);
            var character = new SkylessCharacter { Name = "Ada Quill", LegacyMode = true, Setting = Get<ISettingRepository>().Get(2) };
            character.AcquireQuality(qualities.Get(WellKnownQualityIds.Fuel), 12);
            character.AcquireQuality(locomotive, 1);
            Assert.True(character.EquipThing(locomotive));
            character.PlayerProspects.Add(new ProspectDataModel(1, Get<IProspectRepository>().Get(1), 30, character.Setting, true, 3));

            var repository = Get<ICharacterRepository>();
            repository.Save(character, false);

            Assert.Equal(1, repository.SaveFolderCount());
            Assert.Equal(character.LineageFolderName, repository.GetMostRecentSaveName());
            var snippet = repository.EnsurePresenceOfSnippets().Single();
            Assert.Equal("Ada Quill", snippet.Name);
            Assert.Equal("Brass Harbour", snippet.Location);
            Assert.False(string.IsNullOrEmpty(snippet.LegacyMode));

            var loaded = repository.Load(character.LineageFolderName, true);
            Assert.Equal(12, loaded.GetEffectiveQualityLevel(WellKnownQualityIds.Fuel));
            Assert.Same(qualities.Get(WellKnownQualityIds.Fuel), loaded.GetPossession(WellKnownQualityIds.Fuel).AssociatedQuality);
            var slot = loaded.GetPossession(WellKnownQualityIds.CurrentLocomotive);
            Assert.Same(loaded.GetPossession(locomotive), slot.EquippedPossession);
            Assert.Equal(40, loaded.GetEffectiveQualityLevel(WellKnownQualityIds.MaxHull));
            Assert.Same(Get<ISettingRepository>().Get(2), loaded.Setting);
            Assert.True(loaded.LegacyMode);
            Assert.Same(loaded.Setting, loaded.PlayerProspects.Single().Setting);
            Assert.Equal(30, loaded.PlayerProspects.Single().DateTimer);

            repository.Delete(loaded);
            Assert.Equal(0, repository.SaveFolderCount());
            Assert.Null(repository.Load(character.LineageFolderName, false));
        }

        [Fact]
        public void EditorPathAndBinaryFormReadTheSameContent()
        {
            var manager = Get<IRepositoryManager>();
            var loaded = false;
            manager.Initialise(() => loaded = true);
            Assert.True(loaded);
            var qualityCount = Get<QualityRepository>().Count;

            var converter = (JsonToBinaryConverter)Get<IJsonToBinaryConverter>();
            converter.OutputDirectory = Path.Combine(_dataPath, "binary");
            Assert.True(converter.ConvertAll().IsSuccess);

            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(converter.OutputDirectory, RepositoryManager.Qualities + ".bytes"))))
            {
                var binary = Get<IDeserializationService>().DeserializeQualitiesFromResources(reader);
                Assert.Equal(qualityCount, binary.Count);
                Assert.Equal("Ramshackle Locomotive", binary.Single(x => x.Id == 40).Name);
            }
        }

        [Fact]
        public void BrokenContentIsRefused()
        {
            var manager = Get<IRepositoryManager>();
            Assert.Throws<InvalidDataException>(() => manager.InitialiseForResources(null, new Dictionary<string, BinaryReader>()));
            Assert.False(manager.Ready);

            var twice = new[] { new Quality { Id = 3, Name = "Supplies" }, new Quality { Id = 3, Name = "Rations" } };
            Assert.Throws<InvalidDataException>(() => Get<QualityRepository>().Load(twice));
        }
    }
}

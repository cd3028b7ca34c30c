using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    public class ContentTests : IDisposable
    {
        private readonly GameObject _installerObject = new GameObject("DataInstaller");
        private readonly DiContainer _container = new DiContainer();

        public ContentTests()
        {
            var installer = _installerObject.AddComponent<DataInstaller>();
            _container.Inject(installer);
            installer.InstallBindings();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_installerObject);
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
    }
}

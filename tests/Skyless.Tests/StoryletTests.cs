using System;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>
    /// A storylet played through the storylet controller as the installers join it.
    /// </summary>
    public class StoryletTests : IDisposable
    {
        private readonly GameObject _installers = new GameObject("Installers");
        private readonly DiContainer _container = new DiContainer();
        private readonly string _previousDataPath = Application.persistentDataPath;
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "storylet-tests-" + Guid.NewGuid().ToString("N"));

        public StoryletTests()
        {
            Application.persistentDataPath = _dataPath;
            var installers = new MonoInstaller[]
            {
                _installers.AddComponent<DataInstaller>(), _installers.AddComponent<GameInstaller>(),
                _installers.AddComponent<WorldInstaller>(), _installers.AddComponent<ViewsInstaller>(), _installers.AddComponent<ControllersInstaller>()
            };
            foreach (var installer in installers)
            {
                _container.Inject(installer);
                installer.InstallBindings();
            }
            _container.Resolve<Skyless.Assets.Code.Priderel.Data.IRepositoryManager>().Initialise();
        }

        public void Dispose()
        {
            var director = _container.Resolve<IUIDirector>() as UIDirector;
            if (director != null)
            {
                UnityEngine.Object.DestroyImmediate(director.gameObject);
            }
            UnityEngine.Object.DestroyImmediate(_installers);
            Application.persistentDataPath = _previousDataPath;
            if (System.IO.Directory.Exists(_dataPath))
            {
                System.IO.Directory.Delete(_dataPath, true);
            }
        }

        [Fact]
        public void ChallengeBranchRollsThenShowsItsFailureEventAndChangesTheCharacter()
        {
            var characters = _container.Resolve<ICharacterService>();
            characters.SetCurrentCharacter(characters.CreateCharacter("Clerk", false));
            var character = characters.CurrentCharacter;
            character.Setting = _container.Resolve<ISettingRepository>().Get(2);
            character.MoveToArea(_container.Resolve<IAreaRepository>().Get(2));
            var terror = _container.Resolve<IWellKnownQualityProvider>().Terror();
            var storylets = _container.Resolve<StoryletController>();
            storylets.InitController();

            storylets.GoToIn(100);
            var branches = storylets.Content.OfType<BranchPresenter>().ToList();
            Assert.Equal(new[] { 101, 104 }, branches.Select(x => x.BranchId));
            Assert.True(branches[1].Disabled);
            Assert.NotNull(branches[0].ChallengePresenter);

            // With no Mirrors the chance is nil: the roll plays on the branch, then the failure event shows.
            branches[0].Button.onClick.Invoke();
            Assert.Contains(branches[0], storylets.Content);
            for (var i = 0; i < 15; i++)
            {
                EngineLoop.Frame(0.1f);
            }

            var end = Assert.IsType<StoryletEndPresenter>(Assert.Single(storylets.Content));
            Assert.Equal("Thrown Out", end.Title.text);
            var results = end.ResultContainer.GetComponentsInChildren<StandardResultPresenter>();
            Assert.Contains(results, x => x.Body.text.Contains(terror.Name));
            Assert.Equal(5, character.GetEffectiveQualityLevel(terror));

            end.GetComponentInParent<Skyless.Assets.Code.Skyless.UI.Presenters.Generic.ScrollPanelPresenter>().CloseButton.onClick.Invoke();
            Assert.False(storylets.IsOpen);
            Assert.Null(character.AtEvent);
        }
    }
}

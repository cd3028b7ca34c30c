using System;
using System.Linq;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    public class CharacterCreationTests : IDisposable
    {
        private const string InitGame = "Init Game";
        private readonly GameObject _installers = new GameObject("Installers");
        private readonly DiContainer _container = new DiContainer();
        private readonly string _previousDataPath = Application.persistentDataPath;
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "creation-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Action _previousInitGame;
        private int _initGameLoads;

        public CharacterCreationTests()
        {
            Application.persistentDataPath = _dataPath;
            SceneManager.Scenes.TryGetValue(InitGame, out _previousInitGame);
            SceneManager.Scenes[InitGame] = () => _initGameLoads++;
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
            SceneManager.Scenes[InitGame] = _previousInitGame ?? (() => { });
            SceneManager.Scenes["Empty"] = () => { };
            SceneManager.LoadScene("Empty");
            EngineLoop.Frame(0.02f);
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

        private void Choose(string label)
        {
            _container.Resolve<IUIDirector>().Creation.GetComponentsInChildren<Button>()
                .First(b => b.GetComponentsInChildren<HyperText>().Any(t => t.text == label)).onClick.Invoke();
        }

        [Fact]
        public void StagesMakeTheNamedCaptainWithTheChosenHistoryAndAmbitionAndStartTheGame()
        {
            var creation = _container.Resolve<CharacterCreationController>();
            creation.Initialise(null, _container.Resolve<ITitleScreenController>(), false);

            creation.Next();
            Assert.Equal(CharacterCreationStage.Making, creation.Stage);
            Choose("A SCHOLAR");
            creation.Next();
            Choose("<descbold>Forbidden books</descbold>");
            creation.Next();
            Choose("TRUTH");
            creation.Next();
            var face = UnityEngine.Object.FindObjectOfType<CharacterFacePresenter>();
            face.InputField.text = "Ada";
            var title = face.TitleCycler.ReturnTitle();
            creation.Next();
            Assert.Equal(CharacterCreationStage.Final, creation.Stage);
            creation.Next();
            for (var i = 0; i < 100; i++)
            {
                EngineLoop.Frame(0.02f);
            }

            var captain = _container.Resolve<ICharacterService>().CurrentCharacter;
            Assert.Equal(title + " Ada", captain.Name);
            Assert.Equal(1, captain.GetUnmodifiedQualityLevel(61));
            Assert.Equal(0, captain.GetUnmodifiedQualityLevel(60));
            Assert.True(captain.GetUnmodifiedQualityLevel(24) > 0);
            Assert.Equal(1, captain.GetUnmodifiedQualityLevel(63));
            Assert.Equal(1, _initGameLoads);
            Assert.Null(UnityEngine.Object.FindObjectOfType<CharacterCreationPresenter>());
        }
    }
}

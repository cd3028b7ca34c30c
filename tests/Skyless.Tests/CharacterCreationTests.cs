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
    public class CharacterCreationTests : InstalledGame
    {
        private const string InitGame = "Init Game";
        private readonly Action _previousInitGame;
        private int _initGameLoads;

        public CharacterCreationTests()
        {
            SceneManager.Scenes.TryGetValue(InitGame, out _previousInitGame);
            SceneManager.Scenes[InitGame] = () => _initGameLoads++;
        }

        public override void Dispose()
        {
            SceneManager.Scenes[InitGame] = _previousInitGame ?? (() => { });
            SceneManager.Scenes["Empty"] = () => { };
            SceneManager.LoadScene("Empty");
            EngineLoop.Frame(0.02f);
            base.Dispose();
        }

        private void Choose(string label)
        {
            Container.Resolve<IUIDirector>().Creation.GetComponentsInChildren<Button>()
                .First(b => b.GetComponentsInChildren<HyperText>().Any(t => t.text == label)).onClick.Invoke();
        }

        [Fact]
        public void StagesMakeTheNamedCaptainWithTheChosenHistoryAndAmbitionAndStartTheGame()
        {
            var creation = Container.Resolve<CharacterCreationController>();
            creation.Initialise(null, Container.Resolve<ITitleScreenController>(), false);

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

            var captain = Container.Resolve<ICharacterService>().CurrentCharacter;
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

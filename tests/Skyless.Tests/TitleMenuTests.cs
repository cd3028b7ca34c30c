using System;
using System.IO;
using System.Linq;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    public class TitleMenuTests : IDisposable
    {
        private readonly string _previousDataPath = Application.persistentDataPath;
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "title-menu-tests-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter _output = new StringWriter();

        public void Dispose()
        {
            if (ProjectContext.HasInstance)
            {
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.transform.root.gameObject);
            }
            SceneManager.Scenes["Empty"] = () => { };
            SceneManager.LoadScene("Empty");
            EngineLoop.Frame(0.02f);
            Application.persistentDataPath = _previousDataPath;
            Directory.Delete(_dataPath, true);
        }

        private static Button TitleButton(string label)
        {
            return UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.gameObject.activeInHierarchy
                && b.GetComponentsInChildren<Candlelight.UI.HyperText>().Any(t => t.text == label));
        }

        [Fact]
        public void MusicVolumeSetInTheOptionsMenuReachesTheMixerAndIsKept()
        {
            var host = new GameHost(_output, _dataPath);
            host.Start();
            host.Execute("wait 5");
            // No captain saved yet: Continue and Load are greyed out.
            Assert.False(TitleButton("继续").IsInteractable());
            Assert.False(TitleButton("载入游戏").IsInteractable());

            host.Execute("click 选项");
            host.Execute("click 声音");
            var music = UnityEngine.Object.FindObjectsOfType<SliderFieldPresenter>().Single(s => s.Label.text == "音乐音量");
            music.Slider.value = 0.2f;
            host.Execute("click 返回");
            host.Execute("click 返回");

            var container = ProjectContext.Instance.Container;
            Assert.Equal(0.2f, container.Resolve<IPreferencesService>().MusicVol);
            Assert.Equal(0.2f, container.Resolve<IMusicService>().CurrentVolume(), 3);
            Assert.Contains("\"MusicVol\": 0.2", File.ReadAllText(Path.Combine(_dataPath, "PlayerPrefs.json")));
            Assert.True(TitleButton("选项").IsInteractable());
            Assert.DoesNotContain("Exception", _output.ToString());
        }

        [Fact]
        public void LoadGameListsTheSavedCaptainAndDeletingTheLastGreysOutContinueAndLoad()
        {
            var host = new GameHost(_output, _dataPath);
            var container = ProjectContext.Instance.Container;
            container.Resolve<IRepositoryManager>().Initialise();
            var characters = container.Resolve<ICharacterService>();
            characters.SetCurrentCharacter(characters.CreateCharacter("Vane", false));
            characters.Save(true);
            host.Start();
            host.Execute("wait 5");
            Assert.True(TitleButton("继续").IsInteractable());

            host.Execute("click 载入游戏");
            var slot = Assert.Single(UnityEngine.Object.FindObjectsOfType<SaveGamePresenter>());
            Assert.Equal("Vane(仁慈模式)", slot.CaptainsName.text);
            host.Execute("click 删除");
            host.Execute("click 返回游戏");

            Assert.False(TitleButton("继续").IsInteractable());
            Assert.False(TitleButton("载入游戏").IsInteractable());
            Assert.Empty(Directory.GetDirectories(Path.Combine(_dataPath, "characterrepository")));
            Assert.DoesNotContain("Exception", _output.ToString());
        }
    }
}

using System;
using System.IO;
using System.Linq;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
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
        private GameHost _host;

        public void Dispose()
        {
            _host.Stop();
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
            var host = _host = new GameHost(_output, _dataPath);
            host.Start();
            host.Execute("wait 5");
            // No captain saved yet: Continue and Load are greyed out.
            Assert.False(TitleButton("继续").IsInteractable());
            Assert.False(TitleButton("载入游戏").IsInteractable());

            host.Execute("click 选项");
            host.Execute("click 声音");
            host.Execute("set SliderField(Clone)/Slider 0.2");
            host.Execute("set SliderField(Clone)/Slider#3 0.5");
            host.Execute("click 返回");
            host.Execute("click 返回");

            var container = ProjectContext.Instance.Container;
            Assert.Equal(0.2f, container.Resolve<IPreferencesService>().MusicVol);
            Assert.Equal(0.2f, container.Resolve<IMusicService>().CurrentVolume(), 3);
            // the volumes are set on the mixer whose groups the music and the atmosphere play through
            var sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
            var musicGroup = sources.Single(a => a.transform.parent != null && a.transform.parent.name == "Music Sources").outputAudioMixerGroup;
            var atmosphereGroup = sources.Single(a => a.name == "Atmosphere").outputAudioMixerGroup;
            Assert.Equal("Music", musicGroup.name);
            Assert.Equal("Environment", atmosphereGroup.name);
            Assert.True(atmosphereGroup.audioMixer.GetFloat("EnvironmentVolume", out var environmentDb));
            Assert.Equal(0.5f, Skyless.Assets.Code.Skyless.Audio.Helpers.AudioHelper.DecibelToLinear(environmentDb), 3);
            Assert.Same(musicGroup.audioMixer, atmosphereGroup.audioMixer);
            Assert.Contains("\"MusicVol\": 0.2", File.ReadAllText(Path.Combine(_dataPath, "PlayerPrefs.json")));
            Assert.True(TitleButton("选项").IsInteractable());
            Assert.DoesNotContain("Exception", _output.ToString());
        }

        [Fact]
        public void GraphicsPreferencesChosenInTheOptionsMenuAreBackAfterARestart()
        {
            var host = _host = new GameHost(_output, _dataPath);
            host.Start();
            host.Execute("wait 2");
            host.Execute("click 选项");
            host.Execute("click 图像");
            host.Execute("set DropdownField(Clone)/Dropdown Low");
            host.Execute("set DropdownField(Clone)/Dropdown#2 1600x900");
            host.Stop();
            // the engine keeps them in its player preferences, which outlive the program
            Assert.Contains("\"UnityGraphicsQuality\": 1", File.ReadAllText(Path.Combine(_dataPath, "PlayerPrefs.json")));

            host = _host = new GameHost(_output, _dataPath);
            host.Start();
            host.Execute("wait 2");
            host.Execute("click 选项");
            host.Execute("click 图像");
            _output.GetStringBuilder().Clear();
            host.Execute("screen");
            Assert.Contains("[dropdown 1 of Very Low|Low|", _output.ToString());
            Assert.Contains("[dropdown 1 of 1280x720|1600x900|1920x1080]", _output.ToString());
        }

        [Fact]
        public void LoadGameLoadsTheCaptainChosenOfTwo()
        {
            var host = _host = new GameHost(_output, _dataPath);
            var container = ProjectContext.Instance.Container;
            container.Resolve<IRepositoryManager>().Initialise();
            var characters = container.Resolve<ICharacterService>();
            characters.CreateNewSave("Vane", false);
            characters.CreateNewSave("Wren", false);
            characters.SetCurrentCharacter(null);
            host.Start();
            host.Execute("wait 2");
            host.Execute("click 载入游戏");
            var second = UnityEngine.Object.FindObjectsOfType<SaveGamePresenter>()[1].CaptainsName.text;
            host.Execute("click 载入#2");
            host.Execute("wait 3");

            Assert.StartsWith(characters.CurrentCharacter.Name, second);
            Assert.True(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.DoesNotContain("Exception", _output.ToString());
        }

        [Fact]
        public void LoadGameListsTheSavedCaptainAndDeletingTheLastGreysOutContinueAndLoad()
        {
            var host = _host = new GameHost(_output, _dataPath);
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

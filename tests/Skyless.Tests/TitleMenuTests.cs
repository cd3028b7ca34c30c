/*
 * Tests drive the title screen through a hosted session. Host.Start launches the game, Run plays
 * script commands (wait, click by label or path, set a field, press an input), Screen returns the
 * visible UI as text, and Get resolves services. Preferences and saves are checked both through
 * services and in files under the Data folder. Calling Quit and then Host.Start again over that
 * folder tests what persists across a restart.
 */
using System.IO;
using System.Linq;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Skyless.Tests
{
    public class TitleMenuTests : HostSession
    {
        /// <summary>
        /// Returns the first active button whose children hold a HyperText with exactly this label.
        /// Inactive buttons are skipped, so hidden copies never match. First throws if no button
        /// matches.
        /// </summary>
        private static Button TitleButton(string label)
        {
            return Object.FindObjectsOfType<Button>().First(b => b.gameObject.activeInHierarchy
                && b.GetComponentsInChildren<Candlelight.UI.HyperText>().Any(t => t.text == label));
        }

        [Fact]
        public void MusicVolumeSetInTheOptionsMenuReachesTheMixerAndIsKept()
        {
            Host.Start();
            Run("wait 5");
            // No captain saved yet: Continue and Load are greyed out.
            Assert.False(TitleButton("继续").IsInteractable());
            Assert.False(TitleButton("载入游戏").IsInteractable());
            // offline no advert loads, so none shows
            Assert.DoesNotContain("AdvertButton", Screen());

            // A #n suffix picks the nth match of a path: the first slider gets 0.2 and the third
            // gets 0.5. The two clicks on the same label step back out of both submenus.
            Run("click 选项", "click 声音", "set SliderField(Clone)/Slider 0.2", "set SliderField(Clone)/Slider#3 0.5", "click 返回", "click 返回");
            Assert.Equal(0.2f, Get<IPreferencesService>().MusicVol);
            // The music service's volume is compared to three decimal places.
            Assert.Equal(0.2f, Get<IMusicService>().CurrentVolume(), 3);
            // the volumes are set on the mixer whose groups the music and the atmosphere play through
            var sources = Object.FindObjectsOfType<AudioSource>();
            // The music source is found by its parent's name; Single throws if more or fewer than
            // one source matches.
            var musicGroup = sources.Single(a => a.transform.parent != null && a.transform.parent.name == "Music Sources").outputAudioMixerGroup;
            var atmosphereGroup = sources.Single(a => a.name == "Atmosphere").outputAudioMixerGroup;
            Assert.Equal("Music", musicGroup.name);
            Assert.Equal("Environment", atmosphereGroup.name);
            Assert.True(atmosphereGroup.audioMixer.GetFloat("EnvironmentVolume", out var environmentDb));
            // The mixer holds the environment level in decibels; converting it back must give the
            // 0.5 set on the third slider, to three places.
            Assert.Equal(0.5f, Skyless.Assets.Code.Skyless.Audio.Helpers.AudioHelper.DecibelToLinear(environmentDb), 3);
            Assert.Same(musicGroup.audioMixer, atmosphereGroup.audioMixer);
            // The preference is also written as JSON text into PlayerPrefs.json in the Data
            // folder.
            Assert.Contains("\"MusicVol\": 0.2", File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")));
            Assert.True(TitleButton("选项").IsInteractable());
        }

        [Fact]
        public void GraphicsPreferencesChosenInTheOptionsMenuAreBackAfterARestart()
        {
            Host.Start();
            // The first dropdown is set to the quality "Low" and the second to the resolution
            // 1600x900.
            Run("wait 2", "click 选项", "click 图像", "set DropdownField(Clone)/Dropdown Low", "set DropdownField(Clone)/Dropdown#2 1600x900");
            // The preferences file is read only after Quit has ended the session.
            Quit();
            // the engine keeps them in its player preferences, which outlive the program
            Assert.Contains("\"UnityGraphicsQuality\": 1", File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")));

            Host.Start();
            Run("wait 2", "click 选项", "click 图像");
            var screen = Screen();
            // Index 1 of "Very Low|Low|…" is Low, matching the saved quality 1; index 1 of the
            // resolutions is 1600x900.
            Assert.Contains("[dropdown 1 of Very Low|Low|", screen);
            Assert.Contains("[dropdown 1 of 1280x720|1600x900|1920x1080]", screen);
        }

        [Fact]
        public void LoadGameLoadsTheCaptainChosenOfTwo()
        {
            Get<IRepositoryManager>().Initialise();
            var characters = Get<ICharacterService>();
            // saved by version 0.9.1, older than 1.0.3: the world is drawn anew once the player agrees
            var version = Application.version;
            // Both saves are written while the version reads 0.9.1. It is restored before
            // Host.Start, so the running game compares an old save against the current version.
            Application.version = "0.9.1";
            characters.CreateNewSave("Vane", false);
            characters.CreateNewSave("Wren", false);
            Application.version = version;
            // With no current character, the title must load a captain from the chosen slot.
            characters.SetCurrentCharacter(null);
            Host.Start();
            Run("wait 2", "click 载入游戏");
            // The second slot's name is read first, so it can be compared after its load button,
            // chosen with the #2 suffix, is clicked.
            var second = Object.FindObjectsOfType<SaveGamePresenter>()[1].CaptainsName.text;
            Run("click 载入#2");
            Assert.Contains("Welcome to our updated procedural generation system!", Screen());
            Run("click Ok", "wait 3");

            // The slot text may add a suffix to the name, so only its start is compared.
            Assert.StartsWith(characters.CurrentCharacter.Name, second);
            Assert.True(SceneManager.GetSceneByName("Init Game").isLoaded);
        }

        [Fact]
        public void LoadGameListsTheSavedCaptainAndDeletingTheLastGreysOutContinueAndLoad()
        {
            Get<IRepositoryManager>().Initialise();
            var characters = Get<ICharacterService>();
            characters.SetCurrentCharacter(characters.CreateCharacter("Vane", false));
            // The captain is saved to disk before the title starts, so the title finds one save.
            characters.Save(true);
            Host.Start();
            Run("wait 5");
            Assert.True(TitleButton("继续").IsInteractable());

            Run("click 载入游戏");
            var slot = Assert.Single(Object.FindObjectsOfType<SaveGamePresenter>());
            // The slot shows the name followed by a parenthesised suffix.
            Assert.Equal("Vane(仁慈模式)", slot.CaptainsName.text);
            Run("click 删除", "click 返回游戏");

            Assert.False(TitleButton("继续").IsInteractable());
            Assert.False(TitleButton("载入游戏").IsInteractable());
            // Deleting the only save leaves no character directories under characterrepository.
            Assert.Empty(Directory.GetDirectories(Path.Combine(Data, "characterrepository")));
        }

        /// <summary>The credits roll entry after entry and end on their own, back to the title; UICancel ends them at once.</summary>
        [Fact]
        public void TheCreditsRollToTheirEndOrUntilCancelled()
        {
            Host.Start();
            Run("wait 2", "click 示例汉化组", "wait 2");
            var screen = Screen();
            Assert.Contains("CreditEntry(Clone)/TitleText: text \"Made to run outside the engine\"", screen);
            Assert.Contains("CreditEntry(Clone)/NameText: text \"Engine, text, input, tweening and store stand-ins\"", screen);
            Assert.DoesNotContain("text \"新游戏\"", screen);
            // Forty seconds is long enough for the whole roll to end on its own and return to the
            // title.
            Run("wait 40");
            Assert.Contains("text \"新游戏\"", Screen());

            // The credits are opened again and cancelled at once, without waiting for them to end.
            Run("click 示例汉化组", "press UICancel");
            screen = Screen();
            Assert.DoesNotContain("Credits-panel(Clone)", screen);
            Assert.Contains("text \"新游戏\"", screen);
        }
    }
}

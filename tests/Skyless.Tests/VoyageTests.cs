using System.IO;
using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    public class VoyageTests
    {
        /// <summary>
        /// A new captain flies north out of the Reach's centre: fuel and supplies burn and the HUD follows, terror
        /// grows in the dark and faster with the headlight off, The Reach's label and the inner scene's label give
        /// their region's experience (the XP bar and the avatar's tooltip show it), and the wreck on the way is
        /// found and opens its storylet on Interact.
        /// </summary>
        [Fact]
        public void FlyingNorthBurnsFuelAndSuppliesFeedsTerrorEarnsLabelsAndFindsTheWreck()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-voyage-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                Voyage.Begin(host);
                var container = ProjectContext.Instance.Container;
                var character = container.Resolve<ICharacterService>().CurrentCharacter;
                var qualities = container.Resolve<IWellKnownQualityProvider>();
                var player = Object.FindObjectOfType<PlayerController>();
                var landmarks = Object.FindObjectsOfType<LandmarkBehaviour>();
                Assert.Equal(landmarks.Length, landmarks.Select(x => x.transform.position).Distinct().Count());
                Assert.Equal(new Vector2(0, 3000), (Vector2)landmarks.Single(x => x.LandmarkName == "The Reach").transform.position);

                host.Execute("axis Vertical 1");
                host.Execute("wait 10");
                int terror = character.GetEffectiveQualityLevel(qualities.Terror());
                host.Execute("wait 20");
                int litGain = character.GetEffectiveQualityLevel(qualities.Terror()) - terror;
                host.Execute("press LightToggle");
                Assert.False(player.Headlight.activeSelf);
                Assert.True(container.Resolve<IGameState>().PlayerHeadlightOff);
                terror = character.GetEffectiveQualityLevel(qualities.Terror());
                host.Execute("wait 20");
                Assert.True(litGain > 0 && character.GetEffectiveQualityLevel(qualities.Terror()) - terror > litGain);
                Assert.Equal(2, character.GetEffectiveQualityLevel(qualities.Level()));

                // the wreck of the inner scene ahead: the prompt shows in its reach, and Interact opens its storylet
                var discoveries = container.Resolve<IAvailableDiscoveries>();
                for (int i = 0; i < 600 && discoveries.Discoveries.Count == 0; i++) host.Execute("wait 0.1");
                var screen = Screen(host, output);
                Assert.InRange(character.GetEffectiveQualityLevel(qualities.Fuel()), 7, 9);
                Assert.InRange(character.GetEffectiveQualityLevel(qualities.Supplies()), 3, 4);
                Assert.Contains("FuelValueText: text \"" + character.GetEffectiveQualityLevel(qualities.Fuel()) + "\"", screen);
                Assert.Contains("SuppliesValueText: text \"" + character.GetEffectiveQualityLevel(qualities.Supplies()) + "\"", screen);
                host.Execute("press Interact");
                screen = Screen(host, output);
                Assert.Contains("StoryletIn(Clone)/Title: text \"Wreckage in the Dark\"", screen);
                Assert.DoesNotContain("Interact [", screen);
                host.Execute("click BranchPresenter(Clone)/Button");
                host.Execute("click Panel-Full(Clone)/CloseButton");

                // the inner scene's minor label further on: the XP bar and the avatar's tooltip show the way to level 3
                for (int i = 0; i < 60 && character.Experience == 100; i++) host.Execute("wait 1");
                Assert.Equal(125, character.Experience);
                host.Execute("axis Vertical 0");
                host.Execute("click CharProgAvatarButton");
                screen = Screen(host, output);
                Assert.Contains("XPBar: [slider 0.125 in 0..1]", screen);
                Assert.Contains("Level: 2\\nExperience: 25/200", screen);
                Assert.DoesNotContain("Exception", output.ToString());
            }
            finally
            {
                Time.timeScale = 1f;
                host.Stop();
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }

        /// <summary>
        /// The chart opens on its key, where a port's marker shows its tooltip when pressed, and closes on it again. The
        /// scout the first voyage brings, fitted in the hold, is launched on its key north of the centre: it costs
        /// supplies and charts the nearest landmark of the segments ahead (the inner scene's wreck), which the chart
        /// button counts until the chart, opened again, shows it.
        /// </summary>
        [Fact]
        public void TheChartKeyShowsAPortsTooltipAndTheScoutChartsTheWreckAhead()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-scout-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                Voyage.Begin(host);
                var character = ProjectContext.Instance.Container.Resolve<ICharacterService>().CurrentCharacter;
                host.Execute("press Chart");
                Assert.NotNull(GameObject.Find("ChartWindow(Clone)"));
                host.Execute("click Home Port");
                Assert.Contains("Tooltip(Clone)/Panel/Body: text \"A harbour of brass and lamplight.\"", Screen(host, output));
                host.Execute("press Chart");
                Assert.Null(GameObject.Find("ChartWindow(Clone)"));

                host.Execute("click HoldButton");
                host.Execute("click HoldGrid/SlotPresenter(Clone)/Container/EquipmentPresenter(Clone)/MoveItem");
                host.Execute("click Scout/EquipmentSlotPresenter(Clone)/Button");
                host.Execute("click Panel-Full(Clone)/CloseButton");
                host.Execute("axis Vertical 1");
                host.Execute("wait 35");
                var supply = character.PercentageThroughSupply;
                host.Execute("press Scout");
                Assert.True(supply - character.PercentageThroughSupply >= 0.2f);
                Assert.Equal("Wreck", ProjectContext.Instance.Container.Resolve<IChartController>().LandmarksFound.Single().Name);
                Assert.Contains("ChartButton/Label: text \"1\"", Screen(host, output));
                host.Execute("press Chart");
                Assert.Contains(Object.FindObjectsOfType<ChartLandmarkObject>(), x => x.name == "Wreck");
                Assert.DoesNotContain("ChartButton/Label", Screen(host, output));
                Assert.DoesNotContain("Exception", output.ToString());
            }
            finally
            {
                Time.timeScale = 1f;
                host.Stop();
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }

        /// <summary>
        /// The Reach's centre shows its tutorial prompts; the movement prompt, flown through, is read, and after a
        /// restart over the same data folder a new captain is not shown it again, while the scouting prompt, not yet
        /// read, still shows.
        /// </summary>
        [Fact]
        public void ATutorialPromptReadIsNotShownAgainAfterARestart()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-tutorial-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                Voyage.Begin(host);
                Assert.Contains("Reach Centre/Tutorial 1/Text: text \"前进:", Screen(host, output));
                host.Execute("axis Vertical 1");
                host.Execute("wait 1");
                host.Execute("axis Vertical 0");
                host.Stop();
                Assert.Single(Directory.GetFiles(data, "TutorialState.json", SearchOption.AllDirectories));

                host = new GameHost(output, data);
                host.Start();
                Voyage.Begin(host);
                var screen = Screen(host, output);
                Assert.DoesNotContain("Tutorial 1/Text", screen);
                Assert.Contains("Reach Centre/Tutorial 3/Text: text \"按", screen);
                Assert.DoesNotContain("Exception", output.ToString());
            }
            finally
            {
                Time.timeScale = 1f;
                host.Stop();
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }

        /// <summary>What the host's screen command shows now.</summary>
        private static string Screen(GameHost host, StringWriter output)
        {
            var start = output.GetStringBuilder().Length;
            host.Execute("screen");
            return output.ToString().Substring(start);
        }
    }
}

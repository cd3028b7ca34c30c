using System.IO;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    public class VoyageTests : HostSession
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
            Begin();
            var player = Object.FindObjectOfType<PlayerController>();
            var landmarks = Object.FindObjectsOfType<LandmarkBehaviour>();
            Assert.Equal(landmarks.Length, landmarks.Select(x => x.transform.position).Distinct().Count());
            Assert.Equal(new Vector2(0, 3000), (Vector2)landmarks.Single(x => x.LandmarkName == "The Reach").transform.position);

            Run("axis Vertical 1", "wait 10");
            int terror = Level(Qualities.Terror());
            Run("wait 20");
            int litGain = Level(Qualities.Terror()) - terror;
            Run("press LightToggle");
            Assert.False(player.Headlight.activeSelf);
            Assert.True(Get<IGameState>().PlayerHeadlightOff);
            terror = Level(Qualities.Terror());
            Run("wait 20");
            Assert.True(litGain > 0 && Level(Qualities.Terror()) - terror > litGain);
            Assert.Equal(2, Level(Qualities.Level()));
            // the movement prompt, read on the way, is hidden once out of view; the terror gauge names the condition
            Run("hover TerrorTooltipObj");
            var hud = Screen();
            Assert.DoesNotContain("Tutorial 1/Text", hud);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"当前状态：Steady (", hud);

            // the wreck of the inner scene ahead: the prompt shows in its reach, and Interact opens its storylet
            var discoveries = Get<IAvailableDiscoveries>();
            for (int i = 0; i < 600 && discoveries.Discoveries.Count == 0; i++) Run("wait 0.1");
            var screen = Screen();
            Assert.InRange(Level(Qualities.Fuel()), 7, 9);
            Assert.InRange(Level(Qualities.Supplies()), 3, 4);
            Assert.Contains("FuelValueText: text \"" + Level(Qualities.Fuel()) + "\"", screen);
            Assert.Contains("SuppliesValueText: text \"" + Level(Qualities.Supplies()) + "\"", screen);
            // the inner scene greets the ship
            Assert.Contains("TransientMessage/Text: text \"Day 1: You enter ", screen);
            Run("press Interact");
            screen = Screen();
            Assert.Contains("StoryletIn(Clone)/Title: text \"Wreckage in the Dark\"", screen);
            Assert.DoesNotContain("Interact [", screen);
            Run("click BranchPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton");

            // the inner scene's minor label further on: the XP bar and the avatar's tooltip show the way to level 3
            for (int i = 0; i < 60 && Character.Experience == 100; i++) Run("wait 1");
            Assert.Equal(125, Character.Experience);
            Run("axis Vertical 0", "click CharProgAvatarButton");
            screen = Screen();
            Assert.Contains("XPBar: [slider 0.125 in 0..1]", screen);
            Assert.Contains("Level: 2\\nExperience: 25/200", screen);

            // once its message has faded, back in the centre, the centre's greets the ship
            Run("press UICancel");
            for (int i = 0; i < 40 && Object.FindObjectOfType<TransientMessage>() != null; i++) Run("wait 1");
            Run("axis Horizontal 1", "wait 1.4", "axis Horizontal 0", "axis Vertical 1");
            for (int i = 0; i < 120 && Character.CurrentSkylessScene != "Reach Centre"; i++) Run("wait 1");
            Assert.Contains(": The lights of home.\"", Screen());
        }

        /// <summary>
        /// What was found stays found: The Reach's label, passed on the way north, pays once; docked at Orchard Halt on
        /// the way back and continued after a restart, the captain flies past it again for nothing, and the chart still
        /// knows Home Port, far behind.
        /// </summary>
        [Fact]
        public void TheReachsLabelPaysOnceAcrossAContinueAndTheChartKeepsWhatWasFound()
        {
            Begin();
            Run("axis Vertical 1");
            for (int i = 0; i < 60 && Character.Experience == 0; i++) Run("wait 1");
            Run("axis Horizontal 1", "wait 1.4", "axis Horizontal 0");
            for (int i = 0; i < 60 && Character.Setting.Id != 30; i++) Run("wait 0.5");
            Run("axis Vertical 0");
            Assert.Equal(100, Character.Experience);
            Quit();

            Host.Start();
            Run("wait 2", "click 继续", "wait 3");
            Assert.Equal(30, Character.Setting.Id);
            Run("axis Vertical 1", "wait 15", "axis Vertical 0");
            Assert.Equal(100, Character.Experience);
            Run("press Chart", "click Home Port");
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"A harbour of brass and lamplight.\"", Screen());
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
            Begin();
            Run("press Chart");
            Assert.NotNull(GameObject.Find("ChartWindow(Clone)"));
            Run("click Home Port");
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"A harbour of brass and lamplight.\"", Screen());
            // another region drawn: the pressed marker's tooltip goes with it
            Run("click RightArrow");
            Assert.DoesNotContain("Tooltip(Clone)/Panel/Body", Screen());
            Run("press Chart");
            Assert.Null(GameObject.Find("ChartWindow(Clone)"));

            Run("click HoldButton", "click HoldGrid/SlotPresenter(Clone)/Container/EquipmentPresenter(Clone)/MoveItem",
                "click Scout/EquipmentSlotPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton", "axis Vertical 1", "wait 35");
            var supply = Character.PercentageThroughSupply;
            Run("press Scout");
            Assert.True(supply - Character.PercentageThroughSupply >= 0.2f);
            Assert.Equal("Wreck", Get<IChartController>().LandmarksFound.Single().Name);
            Assert.Contains("ChartButton/Label: text \"1\"", Screen());
            Run("press Chart");
            Assert.Contains(Object.FindObjectsOfType<ChartLandmarkObject>(), x => x.name == "Wreck");
            Assert.DoesNotContain("ChartButton/Label", Screen());
        }

        /// <summary>
        /// The Reach's centre shows its tutorial prompts; the movement prompt, flown through, is read, and after a
        /// restart over the same data folder a new captain is not shown it again, while the scouting prompt, not yet
        /// read, still shows.
        /// </summary>
        [Fact]
        public void ATutorialPromptReadIsNotShownAgainAfterARestart()
        {
            Begin();
            Assert.Contains("Reach Centre/Tutorial 1/Text: text \"前进:", Screen());
            Run("axis Vertical 1", "wait 1", "axis Vertical 0");
            // read, but hidden only once out of view
            Assert.Contains("Tutorial 1/Text", Screen());
            Quit();
            Assert.Single(Directory.GetFiles(Data, "TutorialState.json", SearchOption.AllDirectories));

            Begin();
            var screen = Screen();
            Assert.DoesNotContain("Tutorial 1/Text", screen);
            Assert.Contains("Reach Centre/Tutorial 3/Text: text \"按", screen);
        }
    }
}

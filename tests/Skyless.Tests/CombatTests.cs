using System;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Xunit;

namespace Skyless.Tests
{
    /// <summary>
    /// A new captain turns south, towards the marauder that waits in the Reach's centre, and flies at it.
    /// </summary>
    public class CombatTests : HostSession
    {
        public CombatTests()
        {
            Begin();
            Run("axis Horizontal 1", "wait 1.4", "axis Horizontal 0", "axis Vertical 1", "wait 14", "axis Vertical 0");
        }

        private void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 80 && !condition(); i++) Run("wait 0.5");
            Assert.True(condition());
        }

        private string Hover(string what)
        {
            Run("hover " + what);
            return Screen();
        }

        /// <summary>The wreck's storylet, played to its end: the death screen.</summary>
        private void Wreck()
        {
            WaitFor(() => Screen().Contains("The Hull Gives Way"));
            Run("click BranchPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton", "wait 3");
            Assert.Contains("DeathInterstitial(Clone)/Title: text \"The High Wilderness claims another\"", Screen());
        }

        /// <summary>
        /// The Deck Gun the locomotive carries is fitted and fires with Fire1; its shells home on the marauder the
        /// captain provoked by coming near and destroy it. Firing on heats the gauge to overheating; a shot then costs
        /// hull, and the gauge cools.
        /// </summary>
        [Fact]
        public void TheDeckGunDestroysTheMarauderAndOverheats()
        {
            var character = Character;
            Assert.Equal(42, UnityEngine.Object.FindObjectOfType<PlayerController>().PrimaryWeapon.QualityId);
            var marauder = UnityEngine.Object.FindObjectOfType<AgentController>();
            WaitFor(() => marauder.CurrentPassion != null);
            Run("wait 3", "axis Fire1 1");
            WaitFor(() => character.OverheatState == OverheatState.Overheat);
            Run("axis Fire1 0");
            Assert.True(marauder == null);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"100%\"", Hover("HeatBar(Clone)/TooltipObj"));
            // a shot fired while overheated costs hull and ends the overheat
            var hull = Qualities.Hull();
            var before = character.GetEffectiveQualityLevel(hull);
            Run("press Fire1");
            Assert.Equal(before - 4, character.GetEffectiveQualityLevel(hull));
            Assert.Equal(OverheatState.Recover, character.OverheatState);
            Run("wait 6");
            Assert.Equal(OverheatState.Normal, character.OverheatState);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"0%\"", Hover("HeatBar(Clone)/TooltipObj"));
        }

        /// <summary>
        /// Despawning the marauder's scene while it hunts the captain, within range, leaves it alive and still
        /// counted in that scene.
        /// </summary>
        [Fact]
        public void AnAgentInRangeOutlivesItsScenesDespawn()
        {
            var marauder = UnityEngine.Object.FindObjectOfType<AgentController>();
            WaitFor(() => marauder.CurrentPassion != null);
            var agents = Get<IAgentService>();
            var scene = marauder.GetComponent<AgentBehaviour>().SceneBehaviour;
            agents.DespawnScene(scene);
            Assert.True(marauder != null);
            Assert.True(agents.AnySpawnedInScene(scene));
        }

        /// <summary>
        /// The marauder rams the hull down on the HUD to nothing; the wreck's storylet ends the captain's life, and
        /// the death screen passes on a legacy: the heir inherits the locomotive, sets out with a whole hull and
        /// can pause.
        /// </summary>
        [Fact]
        public void RammedToNothingTheCaptainPassesOnALegacy()
        {
            var hull = Qualities.Hull();
            WaitFor(() => Character.GetEffectiveQualityLevel(hull) == 30);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"30/40\"", Hover("HullTooltipObj"));
            Wreck();
            Run("click Pass on a legacy to a new captain", "wait 2");
            var legacy = Screen();
            Assert.Contains("text \"They managed to reclaim Ramshackle Locomotive\"", legacy);
            Assert.Contains("RightMessage(Clone): text \"" + Get<ILegacyService>().LegacyCharacter.GetEffectiveQualityLevel(1) + " Sovereigns\"", legacy);
            Run("click 继续", "click 继续", "wait 2");
            MakeCaptain();
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"40/40\"", Hover("HullTooltipObj"));
            Run("press Pause");
            Assert.Contains("GenericMenu(Clone)/Title: text \"主菜单\"", Screen());
        }

        /// <summary>
        /// A captain whose hull is gone resumes from the last autosave, at sea with the hull whole.
        /// </summary>
        [Fact]
        public void AWreckedCaptainResumesFromTheLastAutosave()
        {
            Wreck();
            Run("click Resume from last autosave", "wait 3");
            Assert.False(UnityEngine.Object.FindObjectOfType<PlayerController>().Dying);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"40/40\"", Hover("HullTooltipObj"));
        }
    }
}

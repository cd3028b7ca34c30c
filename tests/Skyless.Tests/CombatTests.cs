using System;
using System.IO;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>
    /// A new captain turns south, towards the marauder that waits in the Reach's centre, and flies at it.
    /// </summary>
    public class CombatTests : IDisposable
    {
        private readonly StringWriter _output = new StringWriter();
        private readonly string _data = Path.Combine(Path.GetTempPath(), "skyless-combat-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        public CombatTests()
        {
            _host = new GameHost(_output, _data);
            _host.Start();
            Voyage.Begin(_host);
            foreach (var line in new[] { "axis Horizontal 1", "wait 1.4", "axis Horizontal 0", "axis Vertical 1", "wait 1", "axis Vertical 0" })
                _host.Execute(line);
        }

        public void Dispose()
        {
            _host.Stop();
            if (Directory.Exists(_data)) Directory.Delete(_data, true);
        }

        private static T Get<T>() { return ProjectContext.Instance.Container.Resolve<T>(); }

        private void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 80 && !condition(); i++) _host.Execute("wait 0.5");
            Assert.True(condition());
        }

        private string Screen(string hover = null)
        {
            if (hover != null) _host.Execute("hover " + hover);
            _output.GetStringBuilder().Clear();
            _host.Execute("screen");
            return _output.ToString();
        }

        /// <summary>The wreck's storylet, played to its end: the death screen.</summary>
        private void Wreck()
        {
            WaitFor(() => Screen().Contains("The Hull Gives Way"));
            _host.Execute("click BranchPresenter(Clone)/Button");
            _host.Execute("click Panel-Full(Clone)/CloseButton");
            _host.Execute("wait 3");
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
            var character = Get<ICharacterService>().CurrentCharacter;
            Assert.Equal(42, UnityEngine.Object.FindObjectOfType<PlayerController>().PrimaryWeapon.QualityId);
            var marauder = UnityEngine.Object.FindObjectOfType<AgentController>();
            WaitFor(() => marauder.CurrentPassion != null);
            _host.Execute("wait 3");
            _host.Execute("axis Fire1 1");
            WaitFor(() => character.OverheatState == OverheatState.Overheat);
            _host.Execute("axis Fire1 0");
            Assert.True(marauder == null);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"100%\"", Screen("HeatBar(Clone)/TooltipObj"));
            // a shot fired while overheated costs hull and ends the overheat
            var hull = Get<Priderel.Core.Provider.IWellKnownQualityProvider>().Hull();
            var before = character.GetEffectiveQualityLevel(hull);
            _host.Execute("press Fire1");
            Assert.Equal(before - 4, character.GetEffectiveQualityLevel(hull));
            Assert.Equal(OverheatState.Recover, character.OverheatState);
            _host.Execute("wait 6");
            Assert.Equal(OverheatState.Normal, character.OverheatState);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"0%\"", Screen("HeatBar(Clone)/TooltipObj"));
            Assert.DoesNotContain("Exception", _output.ToString());
        }

        /// <summary>
        /// The marauder rams the hull down on the HUD to nothing; the wreck's storylet ends the captain's life, and
        /// the death screen passes on a legacy: the heir inherits the locomotive, sets out with a whole hull and
        /// can pause.
        /// </summary>
        [Fact]
        public void RammedToNothingTheCaptainPassesOnALegacy()
        {
            var hull = Get<Priderel.Core.Provider.IWellKnownQualityProvider>().Hull();
            WaitFor(() => Get<ICharacterService>().CurrentCharacter.GetEffectiveQualityLevel(hull) == 30);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"30/40\"", Screen("HullTooltipObj"));
            Wreck();
            _host.Execute("click Pass on a legacy to a new captain");
            _host.Execute("wait 2");
            var legacy = Screen();
            Assert.Contains("text \"They managed to reclaim Ramshackle Locomotive\"", legacy);
            Assert.Contains("RightMessage(Clone): text \"" + Get<ILegacyService>().LegacyCharacter.GetEffectiveQualityLevel(1) + " Sovereigns\"", legacy);
            _host.Execute("click 继续");
            _host.Execute("click 继续");
            _host.Execute("wait 2");
            for (int i = 0; i < 6 && UnityEngine.Object.FindObjectOfType<PlayerController>() == null; i++)
            {
                _host.Execute("click RandomButton");
                _host.Execute("click NextButton");
            }
            _host.Execute("wait 2");
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"40/40\"", Screen("HullTooltipObj"));
            _host.Execute("press Pause");
            Assert.Contains("GenericMenu(Clone)/Title: text \"主菜单\"", Screen());
            Assert.DoesNotContain("Exception", _output.ToString());
        }

        /// <summary>
        /// A captain whose hull is gone resumes from the last autosave, at sea with the hull whole.
        /// </summary>
        [Fact]
        public void AWreckedCaptainResumesFromTheLastAutosave()
        {
            Wreck();
            _host.Execute("click Resume from last autosave");
            _host.Execute("wait 3");
            Assert.False(UnityEngine.Object.FindObjectOfType<PlayerController>().Dying);
            Assert.Contains("Tooltip(Clone)/Panel/Body: text \"40/40\"", Screen("HullTooltipObj"));
            Assert.DoesNotContain("Exception", _output.ToString());
        }
    }
}

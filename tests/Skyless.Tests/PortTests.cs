using System.IO;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    public class PortTests
    {
        /// <summary>
        /// A new captain starts at sea with a whole hull, flies into Home Port and docks (the port index lists its
        /// area and shops), buys fuel in the Chandlery, trades the locomotive for another in the Shipyard, returns
        /// to the title and continues the game saved in port (placed there, docked), and flies out again to undock.
        /// </summary>
        [Fact]
        public void FlyingIntoThePortDocksAndTheChandlerySellsFuel()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-port-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                Voyage.Begin(host);
                var container = ProjectContext.Instance.Container;
                var character = container.Resolve<ICharacterService>().CurrentCharacter;
                var qualities = container.Resolve<IWellKnownQualityProvider>();
                var gameState = container.Resolve<IGameState>();
                Assert.Equal(40, character.GetEffectiveQualityLevel(qualities.Hull()));
                Assert.False(gameState.IsDocked.Value);

                host.Execute("axis Vertical 1");
                host.Execute("wait 1");
                host.Execute("axis Vertical 0");
                host.Execute("wait 2");
                Assert.True(gameState.IsDocked.Value);
                Assert.Equal(2, character.Setting.Id);
                Assert.Equal(2, character.CurrentArea.Id);
                output.GetStringBuilder().Clear();
                host.Execute("screen");
                Assert.Contains("Index(Clone)/Title: text \"Home Port\"", output.ToString());
                Assert.Contains("text \"Brass Harbour Docks\"", output.ToString());
                Assert.Contains("text \"Wine Merchant\"", output.ToString());

                character.AcquireQualityAtExplicitLevel(qualities.Sovereigns(), 20);
                host.Execute("click Chandlery");
                host.Execute("click Availability(Clone)/Button");
                Assert.Equal(15, character.GetEffectiveQualityLevel(qualities.Sovereigns()));
                Assert.Equal(11, character.GetEffectiveQualityLevel(qualities.Fuel()));
                host.Execute("click Shop(Clone)/CloseButton");

                // the Shipyard trades the Ramshackle Locomotive (40, worth 150) for the Clanking Hauler (41, 900)
                character.AcquireQualityAtExplicitLevel(qualities.Sovereigns(), 800);
                var oldLoco = Object.FindObjectOfType<PlayerController>().GetComponentInChildren<LocomotiveProperties>();
                host.Execute("click Shipyard");
                host.Execute("click TradeButton");
                host.Execute("type RenameLocomotive(Clone)/Input Brass Mule");
                host.Execute("click Confirm");
                var characterService = container.Resolve<ICharacterService>();
                Assert.Equal(41, characterService.GetEquippedQuality(qualities.CurrentLocomotive()).QualityId);
                Assert.Equal(50, character.GetEffectiveQualityLevel(qualities.Sovereigns()));
                Assert.True(oldLoco == null);
                Assert.Equal(41, Object.FindObjectOfType<PlayerController>().GetComponentInChildren<LocomotiveProperties>().QualityId);
                output.GetStringBuilder().Clear();
                host.Execute("screen");
                Assert.Contains("HoldValueText: text \"17/40\"", output.ToString());
                host.Execute("click Panel-Full(Clone)/CloseButton");
                // time runs again: the new model is in the port's trigger, which ends the change of locomotive
                Assert.False(gameState.ChangingLocomotives);

                // the trade saved the game in port: Continue places the ship at Home Port, docked, with the index open
                host.Execute("press Pause");
                host.Execute("click 返回到标题界面");
                host.Execute("click 是");
                host.Execute("wait 1");
                host.Execute("click 继续");
                host.Execute("wait 3");
                character = characterService.CurrentCharacter;
                Assert.False(character.PlayerAwaitingPlacement);
                Assert.True(gameState.IsDocked.Value);
                Assert.Equal(41, Object.FindObjectOfType<PlayerController>().GetComponentInChildren<LocomotiveProperties>().QualityId);
                output.GetStringBuilder().Clear();
                host.Execute("screen");
                Assert.Contains("Index(Clone)/Title: text \"Home Port\"", output.ToString());
                Assert.Contains("Footer(Clone)/MenuButton", output.ToString());

                host.Execute("axis Vertical 1");
                host.Execute("wait 2");
                host.Execute("axis Vertical 0");
                Assert.False(gameState.IsDocked.Value);
                Assert.Equal(1, character.Setting.Id);
                Assert.DoesNotContain("Exception", output.ToString());
            }
            finally
            {
                Time.timeScale = 1f;
                host.Stop();
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }
    }
}

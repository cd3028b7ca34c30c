using System.IO;
using Priderel.Core.Provider;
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
        /// area and shops), buys fuel in the Chandlery, and flies out again to undock.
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
                foreach (var command in new[] { "wait 3", "click 新游戏", "wait 1", "click 仁慈战役", "wait 1", "click RandomButton",
                             "click NextButton", "wait 2", "click BranchPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton" })
                {
                    host.Execute(command);
                }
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
                host.Execute("click MoreButton");
                host.Execute("click Availability(Clone)/Button");
                Assert.Equal(15, character.GetEffectiveQualityLevel(qualities.Sovereigns()));
                Assert.Equal(11, character.GetEffectiveQualityLevel(qualities.Fuel()));
                host.Execute("click Shop(Clone)/CloseButton");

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

using System.IO;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Host;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    public class FooterTests
    {
        [Fact]
        public void EachFooterPanelOpensWithTheCaptainsStateAndClosesAgain()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-footer-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                Voyage.Begin(host);

                foreach (var button in new[] { "PossessionsButton", "ProfileButton", "JournalButton", "OfficersButton", "HoldButton" })
                {
                    host.Execute("click " + button);
                    Assert.NotNull(GameObject.Find("Panel-Full(Clone)"));
                    host.Execute("click " + button);
                    Assert.Null(GameObject.Find("Panel-Full(Clone)"));
                }
                host.Execute("click ProfileButton");
                host.Execute("click Panel-Full(Clone)/CloseButton");
                host.Execute("click JournalButton");
                host.Execute("press UICancel");
                Assert.Null(GameObject.Find("Panel-Full(Clone)"));

                // the chart draws the generated world: the scene the captain is in and its landmarks
                host.Execute("click ChartButton");
                Assert.NotEmpty(Object.FindObjectsOfType<ChartLandmarkObject>());
                host.Execute("press UICancel");
                Assert.Null(GameObject.Find("ChartWindow(Clone)"));

                host.Execute("click CharProgArrowButton");
                Assert.NotNull(GameObject.Find("CharacterProgressionPanel(Clone)"));
                host.Execute("press UICancel");
                Assert.Null(GameObject.Find("CharacterProgressionPanel(Clone)"));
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

using System.IO;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Skyless.Tests
{
    public class HostTests
    {
        [Fact]
        public void NewGameStartsTheWorldAndContinueLoadsTheSavedCaptain()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-startgame-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                host.Execute("click Nowhere");
                Assert.Contains("nothing to click: Nowhere", output.ToString());
                Voyage.Begin(host);

                var player = Object.FindObjectOfType<PlayerController>();
                Assert.NotNull(player);
                Assert.NotNull(player.GetComponentInChildren<LocomotiveProperties>());
                Assert.False(SceneManager.GetSceneByName("Title Screen").isLoaded);
                Assert.True(SceneManager.GetSceneByName("Reach Centre").isLoaded);
                Assert.Single(Directory.GetFiles(data, "character.major.json", SearchOption.AllDirectories));
                var start = player.transform.position;
                host.Execute("axis Vertical 1");
                host.Execute("axis Vertical 0");
                Assert.True(player.transform.position.y > start.y);
                output.GetStringBuilder().Clear();
                host.Execute("screen");
                Assert.Contains("SurvivalHUD(Clone)", output.ToString());
                Assert.Contains("Footer(Clone)/MenuButton", output.ToString());

                host.Execute("press Pause");
                host.Execute("click 返回到标题界面");
                host.Execute("click 是");
                host.Execute("wait 1");
                Assert.True(SceneManager.GetSceneByName("Title Screen").isLoaded);
                Assert.Null(Object.FindObjectOfType<PlayerController>());
                host.Execute("click 继续");
                host.Execute("wait 2");
                Assert.NotNull(Object.FindObjectOfType<PlayerController>());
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
        /// A world scene opened on its own, as the editor plays it, boots a playtest: the test captain with 110
        /// sovereigns and the Key of Dreams, the HUD and footer, a ship that flies, and the chart of the one segment.
        /// </summary>
        [Fact]
        public void AWorldSceneOpenedOnItsOwnIsPlaytestedWithATestCaptain()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-playtest-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start("Reach Inner 1");
                var player = Object.FindObjectOfType<PlayerController>();
                var start = player.transform.position;
                host.Execute("axis Vertical 1");
                host.Execute("axis Vertical 0");
                Assert.True(player.transform.position.y > start.y);
                host.Execute("click PossessionsButton");
                host.Execute("click QualityPreview(Clone)/Button");
                host.Execute("screen");
                host.Execute("press UICancel");
                host.Execute("click ChartButton");
                host.Execute("screen");
                Assert.Contains("SurvivalHUD(Clone)", output.ToString());
                Assert.Contains("Currency: text \"金镑: 110\"", output.ToString());
                Assert.Contains("Title: text \"Key of Dreams 1\"", output.ToString());
                Assert.Contains("SceneRoot/Scene(Clone)/Text: text \"Reach Inner 1\"", output.ToString());
                Assert.DoesNotContain("Exception", output.ToString());
            }
            finally
            {
                host.Stop();
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }

        /// <summary>
        /// A captain docks at Home Port (which saves) and the program ends; started again on the same data folder,
        /// Continue puts the ship in that port, docked, with no exception while the world loads.
        /// </summary>
        [Fact]
        public void ContinueAfterARestartPutsTheCaptainBackInPort()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-restart-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                Voyage.Begin(host);
                host.Execute("axis Vertical 1");
                host.Execute("wait 1");
                host.Execute("axis Vertical 0");
                host.Execute("wait 2");
                host.Stop();

                host = new GameHost(output, data);
                host.Start();
                output.GetStringBuilder().Clear();
                host.Execute("wait 2");
                host.Execute("click 继续");
                host.Execute("wait 3");
                host.Execute("screen");
                Assert.Contains("Index(Clone)/Title: text \"Home Port\"", output.ToString());
                Assert.NotNull(Object.FindObjectOfType<PlayerController>());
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

using System.IO;
using Skyless.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Skyless.Tests
{
    public class HostTests
    {
        [Fact]
        public void HostStartsTheTitleSceneAndAnswersCommands()
        {
            var output = new StringWriter();
            var host = new GameHost(output, Path.Combine(Path.GetTempPath(), "skyless-tests"));
            host.Start();

            Assert.Contains("Title Screen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            host.Execute("screen");
            host.Execute("click Nowhere");
            Assert.Contains("nothing to click: Nowhere", output.ToString());
            host.Execute("quit");
            Assert.True(host.Quit);
        }
    }
}

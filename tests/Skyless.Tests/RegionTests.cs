using System.IO;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    public class RegionTests
    {
        /// <summary>
        /// The passage at Home Port moves the ship to Eleutheria, where it docks at Free Harbour (the chart shows
        /// Eleutheria); Continue keeps it there; the lanes home, played at sea, bring it back to Home Port.
        /// </summary>
        [Fact]
        public void StoryletsMoveTheShipToEleutheriaAndBackToTheReach()
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-region-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                Voyage.Begin(host);
                var characterService = ProjectContext.Instance.Container.Resolve<ICharacterService>();
                foreach (var line in new[] { "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 2", "click Brass Harbour Docks",
                    "click EventPreviewPresenter(Clone)/Button", "click BranchPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton",
                    "wait 1", "click ChartButton", "screen", "press UICancel" })
                    host.Execute(line);
                Assert.Equal("eleutheria", characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId);
                Assert.Contains("Index(Clone)/Title: text \"Free Harbour\"", output.ToString());
                Assert.DoesNotContain("Index(Clone)/Title: text \"Home Port\"", output.ToString());
                Assert.Contains("RegionName: text \"Eleutheria\"", output.ToString());

                output.GetStringBuilder().Clear();
                foreach (var line in new[] { "press Pause", "click 返回到标题界面", "click 是", "wait 1", "click 继续", "wait 3", "screen" })
                    host.Execute(line);
                Assert.Equal("eleutheria", characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId);
                Assert.Contains("Index(Clone)/Title: text \"Free Harbour\"", output.ToString());

                foreach (var line in new[] { "axis Vertical 1", "wait 2", "axis Vertical 0", "click Notifier(Clone)",
                    "click EventPreviewPresenter(Clone)/Button", "click BranchPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton",
                    "wait 1", "screen" })
                    host.Execute(line);
                Assert.Equal("reach", characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId);
                Assert.Contains("Index(Clone)/Title: text \"Home Port\"", output.ToString());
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

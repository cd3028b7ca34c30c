using Xunit;

namespace Skyless.Tests
{
    public class RegionTests : HostSession
    {
        /// <summary>
        /// The passage at Home Port moves the ship to Eleutheria, where it docks at Free Harbour (the chart shows
        /// Eleutheria); Continue after a restart keeps it there and enters no segment on its way; the lanes home,
        /// played at sea, bring it back to Home Port.
        /// </summary>
        [Fact]
        public void StoryletsMoveTheShipToEleutheriaAndBackToTheReach()
        {
            Begin();
            Dock();
            Storylet("Brass Harbour Docks");
            Run("wait 1", "click ChartButton");
            var screen = Screen();
            Run("press UICancel");
            Assert.Equal("eleutheria", Character.GeneratedWorld.CurrentRegionId);
            Assert.Contains("Index(Clone)/Title: text \"Free Harbour\"", screen);
            Assert.DoesNotContain("Index(Clone)/Title: text \"Home Port\"", screen);
            Assert.Contains("RegionName: text \"Eleutheria\"", screen);

            Quit();
            Host.Start();
            Run("wait 2", "click 继续", "wait 3");
            screen = Screen();
            Assert.Equal("eleutheria", Character.GeneratedWorld.CurrentRegionId);
            Assert.Contains("Index(Clone)/Title: text \"Free Harbour\"", screen);
            Assert.DoesNotContain("You enter", screen);
            Assert.Single(Character.GeneratedWorld.GetCurrentRegion().SegmentList(), x => x.Discovered);

            Run("axis Vertical 1", "wait 2", "axis Vertical 0");
            Storylet("Notifier(Clone)");
            Run("wait 1");
            Assert.Equal("reach", Character.GeneratedWorld.CurrentRegionId);
            Assert.Contains("Index(Clone)/Title: text \"Home Port\"", Screen());
        }
    }
}

using Xunit;

namespace Skyless.Tests
{
    public class RegionTests : HostSession
    {
        /// <summary>
        /// The passage at Home Port moves the ship to Eleutheria, where it docks at Free Harbour (the chart shows
        /// Eleutheria); Continue keeps it there; the lanes home, played at sea, bring it back to Home Port.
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

            Run("press Pause", "click 返回到标题界面", "click 是", "wait 1", "click 继续", "wait 3");
            Assert.Equal("eleutheria", Character.GeneratedWorld.CurrentRegionId);
            Assert.Contains("Index(Clone)/Title: text \"Free Harbour\"", Screen());

            Run("axis Vertical 1", "wait 2", "axis Vertical 0");
            Storylet("Notifier(Clone)");
            Run("wait 1");
            Assert.Equal("reach", Character.GeneratedWorld.CurrentRegionId);
            Assert.Contains("Index(Clone)/Title: text \"Home Port\"", Screen());
        }
    }
}

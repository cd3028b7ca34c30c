using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Xunit;

namespace Skyless.Tests
{
    public class RegionTests : HostSession
    {
        /// <summary>
        /// The passage at Home Port moves the ship to Eleutheria, where it docks at Free Harbour (the chart shows
        /// Eleutheria); Continue after a restart keeps it there and enters no segment on its way; at sea, departing
        /// the graveyard of stars sets the ship at the rim, in the ring's segment of its bearing (east); the lanes
        /// home bring it back to Home Port.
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

            Run("axis Horizontal 1", "wait 0.45", "axis Horizontal 0", "axis Vertical 1", "wait 2", "axis Vertical 0", "click Notifier(Clone)",
                "click EventPreviewPresenter(Clone)/Button#2", "click BranchPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton", "wait 3");
            Assert.Equal(new SegmentPosition(1, 1), Character.GeneratedWorld.CurrentSegmentPosition);
            // at the east rim, the ship faces west, to the centre
            Assert.True(UnityEngine.Object.FindObjectOfType<PlayerController>().transform.up.x < -0.9f);
            Assert.True(Character.GeneratedWorld.GetCurrentSegment().Discovered);
            Assert.Contains("You enter", Screen());

            Storylet("Notifier(Clone)");
            Run("wait 1");
            Assert.Equal("reach", Character.GeneratedWorld.CurrentRegionId);
            Assert.Contains("Index(Clone)/Title: text \"Home Port\"", Screen());
        }
    }
}

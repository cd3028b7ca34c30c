using System.IO;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Skyless.Tests
{
    public class HostTests : HostSession
    {
        /// <summary>
        /// A new game takes the title's place with the Reach's centre and saves the captain at once. Docked at Home
        /// Port, the captain opens an account and banks a good; in the pause menu, "no" to the return to the title
        /// keeps the game and the menu, and Quit saves in port and ends the program: started again, Continue puts
        /// the ship there, with the account, the banked good and the fitted Deck Gun.
        /// </summary>
        [Fact]
        public void PauseMenusNoKeepsTheGameAndQuitSavesInPort()
        {
            Begin();
            Run("click Nowhere");
            Assert.Contains("nothing to click: Nowhere", Output.ToString());
            Assert.False(SceneManager.GetSceneByName("Title Screen").isLoaded);
            Assert.True(SceneManager.GetSceneByName("Reach Centre").isLoaded);
            Assert.Single(Directory.GetFiles(Data, "character.major.json", SearchOption.AllDirectories));

            Dock();
            Storylet("Hallidges Counting House");
            Run("click Bank", "click HoldGrid/SlotPresenter(Clone)/Container/ThingPresentor(Clone)/MoveItem", "click Bank(Clone)/CloseButton");
            Run("press Pause", "click 返回到标题界面", "click 否");
            var screen = Screen();
            Assert.Contains("GenericMenu(Clone)/Title: text \"主菜单\"", screen);
            Assert.DoesNotContain("Title: text \"返回标题界面\"", screen);
            Assert.True(SceneManager.GetSceneByName("Reach Centre").isLoaded);
            Run("click 退出", "wait 4");
            Assert.True(Host.Quit);

            Quit();
            Host.Start();
            Run("wait 2", "click 继续", "wait 3");
            screen = Screen();
            Assert.Contains("Index(Clone)/Title: text \"Home Port\"", screen);
            Assert.Contains("text \"Bank\"", screen);
            Assert.Equal(1, Character.BankedItems.Values.Sum());
            Assert.Contains(Character.Slots, x => x.EquippedItem != null && x.EquipmentQualityId == 42);
        }

        /// <summary>
        /// A world scene opened on its own, as the editor plays it, boots a playtest: the test captain with 110
        /// sovereigns and the Key of Dreams, the HUD and footer, a ship that flies out of port (nothing saved), and the chart of the one segment,
        /// in the scene's own region (here Eleutheria, not the Reach that comes first).
        /// </summary>
        [Fact]
        public void AWorldSceneOpenedOnItsOwnIsPlaytestedWithATestCaptain()
        {
            Host.Start("Eleutheria Centre");
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            var start = player.transform.position;
            Assert.True(Get<IGameState>().IsDocked.Value);
            Run("axis Vertical 1", "wait 2", "axis Vertical 0");
            Assert.True(player.transform.position.y > start.y);
            Assert.False(Get<IGameState>().IsDocked.Value);
            // the test captain is not saved, docked or undocked
            Assert.False(Directory.Exists(Path.Combine(Data, "characterrepository")));
            Run("click PossessionsButton", "click QualityPreview(Clone)/Button", "screen", "press UICancel", "click ChartButton", "screen");
            Assert.Contains("SurvivalHUD(Clone)", Output.ToString());
            Assert.Contains("Currency: text \"金镑: 110\"", Output.ToString());
            Assert.Contains("Title: text \"Key of Dreams 1\"", Output.ToString());
            Assert.Contains("SceneRoot/Scene(Clone)/Text: text \"Eleutheria Centre\"", Output.ToString());
            Assert.Contains("RegionName: text \"Eleutheria\"", Output.ToString());
        }
    }
}

using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Skyless.Tests
{
    public class PortTests : HostSession
    {
        /// <summary>
        /// A new captain starts at sea with a whole hull, flies into Home Port and docks (the port index lists its
        /// area and shops), buys fuel in the Chandlery, trades the locomotive for another in the Shipyard, returns
        /// to the title and continues the game saved in port (placed there, docked), and flies out again to undock.
        /// </summary>
        [Fact]
        public void FlyingIntoThePortDocksAndTheChandlerySellsFuel()
        {
            Begin();
            var gameState = Get<IGameState>();
            Assert.Equal(40, Level(Qualities.Hull()));
            Assert.False(gameState.IsDocked.Value);

            Dock();
            Assert.True(gameState.IsDocked.Value);
            Assert.Equal(2, Character.Setting.Id);
            Assert.Equal(2, Character.CurrentArea.Id);
            var screen = Screen();
            Assert.Contains("Index(Clone)/Title: text \"Home Port\"", screen);
            Assert.Contains("text \"Brass Harbour Docks\"", screen);
            Assert.Contains("text \"Wine Merchant\"", screen);

            Character.AcquireQualityAtExplicitLevel(Qualities.Sovereigns(), 20);
            Run("click Chandlery", "click Availability(Clone)/Button");
            Assert.Equal(15, Level(Qualities.Sovereigns()));
            Assert.Equal(11, Level(Qualities.Fuel()));
            Run("click Shop(Clone)/CloseButton");

            // the Shipyard trades the Ramshackle Locomotive (40, worth 150) for the Clanking Hauler (41, 900)
            Character.AcquireQualityAtExplicitLevel(Qualities.Sovereigns(), 800);
            var oldLoco = Object.FindObjectOfType<PlayerController>().GetComponentInChildren<LocomotiveProperties>();
            Run("click Shipyard", "click TradeButton", "type RenameLocomotive(Clone)/Input Brass Mule", "click Confirm");
            Assert.Equal(41, Get<ICharacterService>().GetEquippedQuality(Qualities.CurrentLocomotive()).QualityId);
            Assert.Equal(50, Level(Qualities.Sovereigns()));
            Assert.True(oldLoco == null);
            Assert.Equal(41, Object.FindObjectOfType<PlayerController>().GetComponentInChildren<LocomotiveProperties>().QualityId);
            Assert.Contains("HoldValueText: text \"17/40\"", Screen());
            Run("click Panel-Full(Clone)/CloseButton");
            // time runs again: the new model is in the port's trigger, which ends the change of locomotive
            Assert.False(gameState.ChangingLocomotives);

            // the trade saved the game in port: Continue places the ship at Home Port, docked, with the index open
            Run("press Pause", "click 返回到标题界面", "click 是", "wait 1");
            Assert.True(SceneManager.GetSceneByName("Title Screen").isLoaded);
            Run("click 继续", "wait 3");
            Assert.False(Character.PlayerAwaitingPlacement);
            Assert.True(gameState.IsDocked.Value);
            Assert.Equal(41, Object.FindObjectOfType<PlayerController>().GetComponentInChildren<LocomotiveProperties>().QualityId);
            screen = Screen();
            Assert.Contains("Index(Clone)/Title: text \"Home Port\"", screen);
            Assert.Contains("Footer(Clone)/MenuButton", screen);

            Run("axis Vertical 1", "wait 2", "axis Vertical 0");
            Assert.False(gameState.IsDocked.Value);
            Assert.Equal(1, Character.Setting.Id);
        }
    }
}

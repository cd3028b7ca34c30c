using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UnityEngine.SceneManagement;
using Xunit;

namespace Skyless.Tests
{
    public class CharacterCreationTests : HostSession
    {
        /// <summary>
        /// The captain's making as a player goes through it: origin, history, ambition, face and name, then the
        /// summary; the name preview follows the field and the title; the named captain has the chosen qualities
        /// and none of the DLC's, and the game starts.
        /// </summary>
        [Fact]
        public void StagesMakeTheNamedCaptainWithTheChosenHistoryAndAmbitionAndStartTheGame()
        {
            Host.Start();
            Run("wait 2", "click 新游戏", "wait 1", "click 仁慈战役", "wait 1", "click A SCHOLAR", "click NextButton",
                "click Forbidden books", "click NextButton", "click Truth", "click NextButton", "type InputField Ada", "click TitleCycler/RightArrow");
            var title = UnityEngine.Object.FindObjectOfType<CharacterFacePresenter>().TitleCycler.ReturnTitle();
            Assert.Contains("CharacterFace(Clone)/Name: text \"" + title + " Ada\"", Screen());
            Run("click NextButton", "click NextButton", "wait 3");

            Assert.Equal(title + " Ada", Character.Name);
            Assert.Equal(1, Character.GetUnmodifiedQualityLevel(61));
            Assert.Equal(0, Character.GetUnmodifiedQualityLevel(60));
            Assert.True(Character.GetUnmodifiedQualityLevel(24) > 0);
            Assert.Equal(1, Character.GetUnmodifiedQualityLevel(63));
            // without the store client no DLC is owned: no owl, no rabbit, nor their grants
            Assert.All(new[] { 27, 28, 29, 30 }, id => Assert.Equal(0, Character.GetUnmodifiedQualityLevel(id)));
            Assert.True(SceneManager.GetSceneByName("Reach Centre").isLoaded);
            Assert.Null(UnityEngine.Object.FindObjectOfType<CharacterCreationPresenter>());
        }
    }
}

/*
 * A storylet is played end to end against services resolved from the installed container. The test
 * builds and places a character, opens storylet 100 and clicks its challenge branch. It then
 * advances the engine loop frame by frame until the end presenter replaces the content, checks the
 * Terror change, and closes the panel.
 */
using System;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>
    /// A storylet played through the storylet controller as the installers join it.
    /// </summary>
    public class StoryletTests : InstalledGame
    {
        [Fact]
        public void ChallengeBranchRollsThenShowsItsFailureEventAndChangesTheCharacter()
        {
            var characters = Container.Resolve<ICharacterService>();
            // The new character is made current first, so the next line reads that same character.
            characters.SetCurrentCharacter(characters.CreateCharacter("Clerk", false));
            var character = characters.CurrentCharacter;
            character.Setting = Container.Resolve<ISettingRepository>().Get(2);
            character.MoveToArea(Container.Resolve<IAreaRepository>().Get(2));
            var terror = Container.Resolve<IWellKnownQualityProvider>().Terror();
            var storylets = Container.Resolve<StoryletController>();
            // The controller is initialised once, before any storylet is opened through it.
            storylets.InitController();

            storylets.GoToIn(100);
            var branches = storylets.Content.OfType<BranchPresenter>().ToList();
            // Both branches are listed even though 104 is disabled; only 101 carries a challenge
            // presenter.
            Assert.Equal(new[] { 101, 104 }, branches.Select(x => x.BranchId));
            Assert.True(branches[1].Disabled);
            Assert.NotNull(branches[0].ChallengePresenter);

            // With no Mirrors the chance is nil: the roll plays on the branch, then the failure event shows.
            branches[0].Button.onClick.Invoke();
            // Right after the click, the clicked branch is still in the content, so the result
            // does not replace it straight away.
            Assert.Contains(branches[0], storylets.Content);
            // Fifteen frames of 0.1 seconds give 1.5 seconds of engine time for the roll to play
            // out.
            for (var i = 0; i < 15; i++)
            {
                EngineLoop.Frame(0.1f);
            }

            // Assert.Single fails unless the end presenter is the only thing left in the content.
            var end = Assert.IsType<StoryletEndPresenter>(Assert.Single(storylets.Content));
            Assert.Equal("Thrown Out", end.Title.text);
            var results = end.ResultContainer.GetComponentsInChildren<StandardResultPresenter>();
            Assert.Contains(results, x => x.Body.text.Contains(terror.Name));
            Assert.Equal(5, character.GetEffectiveQualityLevel(terror));

            // Closing through the scroll panel's close button must both close the controller and
            // clear the character's current event.
            end.GetComponentInParent<Skyless.Assets.Code.Skyless.UI.Presenters.Generic.ScrollPanelPresenter>().CloseButton.onClick.Invoke();
            Assert.False(storylets.IsOpen);
            Assert.Null(character.AtEvent);
        }
    }
}

using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    public class FooterTests : HostSession
    {
        /// <summary>
        /// Each footer panel opens on its button with the new captain's state (the journal and officers, empty
        /// until the port's errand and mate, are read in PortLifeTests) and closes on it again, on its close button
        /// or on UICancel; so do the chart, drawing the scene the captain is in, and the progression panel.
        /// </summary>
        [Fact]
        public void EachFooterPanelOpensWithTheCaptainsStateAndClosesAgain()
        {
            Begin();
            foreach (var panel in new[]
            {
                "PossessionsButton|Currency: text \"金镑: " + Level(Qualities.Sovereigns()) + "\"",
                "ProfileButton|Profile(Clone)/Name: text \"" + Character.Name + "\"",
                "ProfileButton|Iron/Number: text \"" + Level(Qualities.Iron()) + " (+1)\"",
                "JournalButton|Panel-Full(Clone)/Title: text \"Journal\"",
                "OfficersButton|Panel-Full(Clone)/Title: text \"Officers\"",
                "HoldButton|Hold(Clone)/HoldBarText: text \"Hold: " + Level(Qualities.OccupiedHold()) + "/20\"",
            })
            {
                var parts = panel.Split('|');
                Run("click " + parts[0]);
                Assert.Contains(parts[1], Screen());
                Run("click " + parts[0]);
                Assert.Null(GameObject.Find("Panel-Full(Clone)"));
            }
            Run("click ProfileButton", "click Panel-Full(Clone)/CloseButton", "click JournalButton", "press UICancel");
            Assert.Null(GameObject.Find("Panel-Full(Clone)"));

            Run("click ChartButton");
            Assert.Contains("SceneRoot/Scene(Clone)/Text: text \"Reach Centre\"", Screen());
            Run("press UICancel");
            Assert.Null(GameObject.Find("ChartWindow(Clone)"));

            Run("click CharProgArrowButton");
            Assert.NotNull(GameObject.Find("CharacterProgressionPanel(Clone)"));
            Run("press UICancel");
            Assert.Null(GameObject.Find("CharacterProgressionPanel(Clone)"));
        }
    }
}

/*
 * Chart controller contract. It holds a settable list of found LandmarkData. It records scouting
 * discoveries, both persistent and transient, with an accuracy flag. It clears or looks up
 * transient landmarks by LandmarkBehaviour and redraws all fog.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.Controllers;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IChartController : IController
    {
        List<LandmarkData> LandmarksFound { get; set; }
        void Initialise();
        void ToggleChart();
        void ScoutDiscover(List<LandmarkData> landmarks, bool accurate);

        /// <summary>
        /// Unlike ScoutDiscover, this takes scene LandmarkBehaviour objects rather than
        /// LandmarkData, plus an addLimit count.
        /// </summary>
        void ScoutDiscoverTransient(List<LandmarkBehaviour> transientLandmarks, int addLimit,
            bool accurate);

        void ScoutClearTransient(LandmarkBehaviour landmarkBehaviour);

        ChartLandmarkObject GetTransientLandmark(LandmarkBehaviour landmark);
        void SetFooter(IFooterController footerController);
        void RedrawAllFog();
    }
}

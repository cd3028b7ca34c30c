/*
 * Declares the hold panel's view contract on top of IPanelPresenter. The ship's
 * PossessionPresentation goes to Initialise first and to UpdateName after later changes. The
 * controller pushes hold occupancy and three enhancement figures, and fills the diagram, hold and
 * prospect containers that the view returns. Jettison and close are exposed as raw Buttons, so the
 * caller attaches their listeners.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IHoldPresenter : IPanelPresenter
    {
        void Initialise(PossessionPresentation shipPresentation);

        void UpdateName(PossessionPresentation shipPresentation);

        void SetOccupiedHold(int current, int max);
        /// <summary>
        /// Each of quarters, hold and hull arrives as one pair of ints, not as separate arguments.
        /// </summary>
        void SetEnhancements(KeyValuePair<int, int> quarters, KeyValuePair<int, int> hold, KeyValuePair<int, int> hull);

        RectTransform GetDiagramContainer();
        
        RectTransform GetHoldContainer();

        RectTransform GetProspectContainer();

        Button JettisonButton { get; }

        Button CloseButton { get; }

        void StoreProspectToSelectGameObj(GameObject prospectToSelect);

        void DisplayEngineProblemText(bool shouldDisplay);
    }
}

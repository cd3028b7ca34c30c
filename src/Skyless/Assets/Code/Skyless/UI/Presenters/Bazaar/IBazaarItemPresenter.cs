/*
 * Presenter for one bazaar list item with an id and a button.
 */
using System;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public interface IBazaarItemPresenter :IPresenter
    {
        /// <summary>
        /// Receives both a prospect and a bargain presentation, the isProspect and isProspectEnd
        /// flags, and two click callbacks, the second typed for prospects.
        /// </summary>
        void Initialize(ProspectPresentation prospect, BargainPresentation bargain, IBazaarPresenter bazaarPres, bool isProspect, bool isProspectEnd, Action onClick, Action<IBazaarPresenter, ProspectPresentation> onProspectClick);
        int ReturnBazaarItemId();
        Button Button { get; set; }
    }
}

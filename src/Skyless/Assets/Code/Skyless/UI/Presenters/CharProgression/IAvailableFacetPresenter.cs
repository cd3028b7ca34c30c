/*
 * Presenter for one available facet. It is set up from a branch presentation, three icon names and
 * a sprite provider. It exposes a view signal, its button, selection and on-screen state, and its
 * HyperText name.
 */
using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UniRx;
using Priderel.Presentation.PresentationData;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IAvailableFacetPresenter : IPresenter
    {
        void Init(BranchPresentation branchPresentation, string primaryIcon, string secondaryIcon, string thirdIcon, IWellKnownSpriteProvider spriteProvider);
        void OnScreenCheck();
        
        /// <summary>
        /// Exposed as IObservable&lt;Unit&gt;, so listeners subscribe to a signal that carries no
        /// data.
        /// </summary>
        IObservable<Unit> ViewFacet { get; }
        Button Button { get; set; }
        bool CurrentlySelected { get; }
        bool OnScreen { get; }

        HyperText Name { get; }
    }
}

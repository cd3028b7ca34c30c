/*
 * Facet choice presenter built from a parent branch and a result event. It exposes a close signal
 * and a branches container, stores twist panels, and fades out with a callback.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using Priderel.Presentation.PresentationData;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IFacetChoicePresenter : IPresenter
    {
        void Initialize(BranchPresentation parentBranch, EventPresentation resultEvent);
        IObservable<Unit> OnCloseClick { get; }
        RectTransform BranchesContainer { get; }
        /// <summary>
        /// Takes an Action tied to the fade-and-destroy.
        /// </summary>
        void FadeAndDestroy(Action callback);
        void StorePanel(IFacetTwistPresenter facet);
    }
}

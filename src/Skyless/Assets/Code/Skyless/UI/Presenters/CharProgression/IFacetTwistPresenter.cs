/*
 * Facet twist presenter built from a branch. It exposes a choose signal, effect and requirement
 * containers, and a button.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using Priderel.Presentation.PresentationData;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IFacetTwistPresenter : IPresenter
    {
        void Initialize(BranchPresentation item);
        IObservable<Unit> ChooseFacet { get; }
        RectTransform HighwayEffectsContainer { get; }
        RectTransform RequirementContainer { get; }
        Button Button { get; set; }
    }
}

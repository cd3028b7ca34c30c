/*
 * Character progression panel presenter. It exposes containers for chosen and available facets, a
 * footer button, arrow buttons and a dummy object. It stores facet presenters and destroys facet
 * GameObjects.
 */
using System.Collections.Generic;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface ICharacterProgressionPresenter : IPresenter
    {
        RectTransform ChosenFacetsContent { get; }
        RectTransform AvailableFacetContent { get; }
        RectTransform FooterButton { get; }
        Button RightArrow { get; set; }
        Button LeftArrow { get; set; }
        GameObject DummyObject { get; }
        /// <summary>
        /// Takes the quality provider and four starting values: irons, mirrors, veils and hearts.
        /// UpdateBaseStats takes the same four later, in the same order.
        /// </summary>
        void Init(IWellKnownQualityProvider wellKnownQualityProvider, int irons, int mirrors, int veils, int hearts);
        void StorePresenters(List<IAvailableFacetPresenter> presenters);
        void UpdateBaseStats(int irons, int mirrors, int veils, int hearts);
        void DestroyFacetObjects(List<GameObject> children);
    }
}

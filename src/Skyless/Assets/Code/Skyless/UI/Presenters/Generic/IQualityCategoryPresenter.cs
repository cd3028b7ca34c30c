/*
 * Contract for a collapsible quality category. It has a header button with a click stream, preview
 * and expanded grids, an initial expanded state, Toggle, and a store for a category button and its
 * top quality button.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IQualityCategoryPresenter : IPresenter
    {
        Button HeaderButton { get; set; }
        RectTransform PreviewGrid { get; }
        RectTransform ExpandedGrid { get; }
        string Name { get; }
        bool Expanded { get; }
        IObservable<Unit> OnClickHeader { get; }
        void Init(string title, bool expanded);
        void StoreCatAndQualityButton(Button categoryButton, Button topQualityButton);
        void Toggle();
    }
}

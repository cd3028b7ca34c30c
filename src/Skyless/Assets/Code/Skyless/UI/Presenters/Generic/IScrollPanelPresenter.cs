/*
 * Panel contract for a scrolling view with a title, a description, a content area and footer and
 * button containers. It exposes a close click stream, can disable closing, clear its contents, set
 * its alpha and say whether it has a secondary part.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IScrollPanelPresenter : IPanelPresenter
    {
        ChromelessScrollRect ScrollRect { get; set; }
        RectTransform FooterButtonContainer { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        IObservable<Unit> OnCloseClick { get; }
        void CloseDisabled(bool disabled);
        RectTransform GetContent();
        RectTransform GetButtonContainer();
        void ClearContents();
        void SetAlpha(float a);
        void SetHasSecondary(bool hasSecondary);
    }
}

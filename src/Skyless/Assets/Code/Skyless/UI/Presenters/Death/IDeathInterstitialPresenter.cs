/*
 * Contract for a death interstitial view set up from a title, exposing a footer button and left
 * and right containers.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Death
{
    public interface IDeathInterstitialPresenter : IPresenter
    {
        RectTransform FooterButton { get; }
        RectTransform LeftContainer { get; }
        RectTransform RightContainer { get; }
        void Init(string title);
    }
}

/*
 * Shows an interstitial death screen with a title and three containers, left, right and footer,
 * which other code fills through the interface. Init sets only the title.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Death
{
	public class DeathInterstitialPresenter : Presenter, IDeathInterstitialPresenter 
    {
        public HyperText Title;
        public RectTransform FooterButton;
        public RectTransform LeftContainer;
        public RectTransform RightContainer;

        RectTransform IDeathInterstitialPresenter.FooterButton => FooterButton;

        RectTransform IDeathInterstitialPresenter.LeftContainer => LeftContainer;

        RectTransform IDeathInterstitialPresenter.RightContainer => RightContainer;


        /// <summary>
        /// Sets only the title text; the containers are left unchanged.
        /// </summary>
        public void Init(string title)
        {
            Title.text = title;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Death/DeathInterstitial";
    }
}

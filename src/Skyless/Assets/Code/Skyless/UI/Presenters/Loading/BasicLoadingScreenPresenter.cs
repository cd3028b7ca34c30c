/*
 * Shows a loading panel with a random picture and tip chosen from the configured lists. The
 * percentage text is exposed for a caller to update.
 */
#region

using System.Collections.Generic;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Loading
{
    public class BasicLoadingScreenPresenter : Presenter, IBasicLoadingScreenPresenter
    {
        public HyperText PercentageText;

        public HyperText Tip;

        public Image LoadingImage;

        public List<Sprite> LoadingImages = new List<Sprite>();
        public List<string> LoadingPageTips = new List<string>();

        public void SetImageAndTip()
        {
            if (LoadingImages.Count > 0)
            {
                // Unity's integer Random.Range excludes its upper bound, so the index is always 0
                // to Count-1.
                int imageIndex = Random.Range(0, LoadingImages.Count);
                LoadingImage.sprite = LoadingImages[imageIndex];
            }

            // An empty list leaves the current sprite or tip text unchanged.
            if (LoadingPageTips.Count > 0)
            {
                int tipIndex = Random.Range(0, LoadingPageTips.Count);
                Tip.text = LoadingPageTips[tipIndex];
            }
        }

        HyperText IBasicLoadingScreenPresenter.PercentageText
        {
            get { return PercentageText; }
        }

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/BasicLoadingPanel";
            }
        }
    }
}

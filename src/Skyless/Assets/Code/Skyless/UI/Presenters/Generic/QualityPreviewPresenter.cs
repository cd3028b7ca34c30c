/*
 * Shows one small quality icon for a possession presentation, gives status qualities a masked
 * circular frame, and binds a tooltip from the level description and the description; Init does
 * all of this in one call.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.Utilities;
using Priderel.Presentation.PresentationData;
using Priderel.Interfaces.Enums;
using UniRx;
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class QualityPreviewPresenter : Presenter, IQualityPreviewPresenter
    {
        public Image Mask;
        public Image Icon;
        public Image Frame;
        public Sprite CircularSprite;
        public Button Button;
        Button IQualityPreviewPresenter.Button { get => Button; set => Button = value; }

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Generic/Quality Icons/QualityPreview";
            }
        }

        public void Init(PossessionPresentation presentation)
        {
            // Status qualities get the mask enabled and the circular frame sprite, and other
            // natures keep the prefab's mask and frame unchanged.
            if (presentation.Nature == Nature.Status)
            {
                Mask.enabled = true;
                Frame.sprite = CircularSprite;
            }
            Tooltip.Bind(gameObject, presentation.LevelDescription,presentation.Description);
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
        }
    }
}

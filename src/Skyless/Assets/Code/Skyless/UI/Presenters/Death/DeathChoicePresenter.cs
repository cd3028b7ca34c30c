/*
 * Shows one death choice card with a title and image, and exposes a container where other code
 * places buttons. An unavailable choice hides its background and shows a mask instead.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Death
{
    public class DeathChoicePresenter : Presenter, IDeathChoicePresenter
    {
        public Image Image;
        public HyperText Title; 
        public RectTransform ButtonContainer;
        public RectTransform Background;
        public RectTransform UnavailableMask;

        RectTransform IDeathChoicePresenter.ButtonContainer => ButtonContainer;

        public void Init(string title, bool available, string image)
        {
            Title.text = title;
            Image.sprite = ImageHelper.GetDeathIcon(image);
            // Only the unavailable case changes visibility; an available choice leaves both
            // objects in whatever state they already have.
            if (!available)
            {
                Background.gameObject.SetActive(false);
                UnavailableMask.gameObject.SetActive(true);
            }
        }

        public override string PrefabPath => "Prefabs/UI/Views/Death/DeathChoice";
    }
}

/*
 * Acts as a passive view for the legacy panel. It holds references to its content areas, scroll
 * rects, button, texts, background and canvas group, and exposes them read-only through explicit
 * ILegacyPresenter members. Beyond that it only reports its prefab path, so filling, scrolling and
 * button handling happen in whatever uses the interface.
 */
#region

using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Legacy
{
    public class LegacyScreenPresenter : Presenter, ILegacyPresenter
    {
        /// <summary>
        /// Public fields are serialized by Unity so they can be wired on the prefab; code can still
        /// reassign them directly on the class.
        /// </summary>
        public RectTransform ShipContent;
        public RectTransform QualityContent;
        public RectTransform LeftTextContent;
        public RectTransform RightTextContent;
        public RectTransform CrossOutTransform;
        public ChromelessScrollRect RightChromelessScrollRect;
        public ChromelessScrollRect LeftChromelessScrollRect;
        public Button LegacyButton;
        public Text ButtonText;
        public Image BackgroundImage;
        public Text LeftTitle;
        public CanvasGroup MainCanvasGroup;

        public GameObject LeftMessage;
        public GameObject RightMessage;

        /// <summary>
        /// Explicit implementations are visible only through ILegacyPresenter and have getters
        /// only, so interface callers can use the references but not replace them.
        /// </summary>
        RectTransform ILegacyPresenter.ShipContent
        {
            get { return ShipContent; }
        }

        RectTransform ILegacyPresenter.QualityContent
        {
            get { return QualityContent; }
        }

        RectTransform ILegacyPresenter.LeftTextContent
        {
            get { return LeftTextContent; }
        }

        RectTransform ILegacyPresenter.RightTextContent
        {
            get { return RightTextContent; }
        }

        RectTransform ILegacyPresenter.CrossOutTransform
        {
            get { return CrossOutTransform; }
        }

        ChromelessScrollRect ILegacyPresenter.RightChromelessScrollRect
        {
            get { return RightChromelessScrollRect; }
        }

        ChromelessScrollRect ILegacyPresenter.LeftChromelessScrollRect
        {
            get { return LeftChromelessScrollRect; }
        }

        Text ILegacyPresenter.ButtonText
        {
            get { return ButtonText; }
        }

        Button ILegacyPresenter.LegacyButton
        {
            get { return LegacyButton; }
        }

        Text ILegacyPresenter.LeftTitle
        {
            get { return LeftTitle; }
        }

        CanvasGroup ILegacyPresenter.MainCanvasGroup
        {
            get { return MainCanvasGroup; }
        }

        GameObject ILegacyPresenter.LeftMessage
        {
            get { return LeftMessage; }
        }

        GameObject ILegacyPresenter.RightMessage
        {
            get { return RightMessage; }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Legacy/LegacyPanel"; }
        }

        Image ILegacyPresenter.BackgroundImage
        {
            get { return BackgroundImage; }
        }
    }
}

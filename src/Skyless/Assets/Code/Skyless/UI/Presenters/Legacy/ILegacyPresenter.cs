/*
 * Declares a two-column legacy screen that offers only view parts, so the controller drives all
 * content and state through them. These parts include content RectTransforms for the ship,
 * qualities and left and right text, and a cross-out transform. They also include left and right
 * ChromelessScrollRects and message objects, a background Image, title and button Texts, the
 * legacy Button, and a CanvasGroup for the whole view.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Legacy
{
    public interface ILegacyPresenter : IPresenter
    {
        RectTransform ShipContent { get; }

        RectTransform QualityContent { get; }

        RectTransform LeftTextContent { get; }

        RectTransform RightTextContent { get; }

        RectTransform CrossOutTransform { get; }

        Text ButtonText { get; }

        Button LegacyButton { get; }

        ChromelessScrollRect RightChromelessScrollRect { get; }

        ChromelessScrollRect LeftChromelessScrollRect { get; }

        GameObject LeftMessage { get; }

        GameObject RightMessage { get; }

        Image BackgroundImage { get; }

        Text LeftTitle { get; }

        CanvasGroup MainCanvasGroup { get; }
    }
}

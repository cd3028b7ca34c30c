using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Legacy
{
    /// <summary>
    /// The arrangement the legacy screen's prefab gives its parts: the ship diagram and the
    /// messages fade in on canvas groups, each message is a text, each column of messages is the
    /// content its scroll rect scrolls in its own viewport, the cross-out mark is an image, and the
    /// button's label sits on the button.
    /// </summary>
    public class LegacyViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var legacy = GetComponent<LegacyScreenPresenter>();
            legacy.ShipContent.gameObject.AddComponent<CanvasGroup>();
            foreach (var message in new[] { legacy.LeftMessage, legacy.RightMessage })
            {
                message.AddComponent<CanvasGroup>();
                message.AddComponent<HyperText>();
            }
            Scroll(legacy.LeftChromelessScrollRect, legacy.LeftTextContent);
            Scroll(legacy.RightChromelessScrollRect, legacy.RightTextContent);
            legacy.CrossOutTransform.gameObject.AddComponent<Image>();
            legacy.ButtonText.transform.SetParent(legacy.LegacyButton.transform, false);
        }

        private static void Scroll(ScrollRect scrollRect, RectTransform content)
        {
            content.SetParent(scrollRect.transform, false);
            scrollRect.viewport = (RectTransform)scrollRect.transform;
            scrollRect.content = content;
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    /// <summary>
    /// The arrangement the port index's prefab gives its parts: the scroll view is a scroll rect
    /// whose content holds the index items.
    /// </summary>
    public class IndexViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var index = GetComponent<IndexPresenter>();
            if (index == null || index.ScrollView.GetComponent<ScrollRect>() != null)
            {
                return;
            }

            var scrollRect = index.ScrollView.AddComponent<ScrollRect>();
            index.ScrollContent.SetParent(index.ScrollView.transform, false);
            scrollRect.content = (RectTransform)index.ScrollContent;
        }
    }
}

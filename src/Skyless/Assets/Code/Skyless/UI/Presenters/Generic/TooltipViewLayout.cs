using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The arrangement the tooltip's prefab gives its parts: the image, title and body sit in the
    /// panel, so hiding the panel hides them.
    /// </summary>
    public class TooltipViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var tooltip = GetComponent<TooltipPresenter>();
            if (tooltip == null)
            {
                return;
            }
            tooltip.Image.transform.SetParent(tooltip.Panel.transform, false);
            tooltip.Title.transform.SetParent(tooltip.Panel.transform, false);
            tooltip.Body.transform.SetParent(tooltip.Panel.transform, false);
        }
    }
}

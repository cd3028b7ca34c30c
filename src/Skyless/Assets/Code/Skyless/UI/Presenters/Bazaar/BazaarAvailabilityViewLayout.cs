using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    /// <summary>
    /// The arrangement the bazaar row's prefab gives its parts: the item's icon is a button, the
    /// count's text sits in its box, and the quantity to trade starts at one.
    /// </summary>
    public class BazaarAvailabilityViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var row = GetComponent<BazaarAvailabilityPresenter>();
            if (row == null)
            {
                return;
            }

            if (row.IconContainer.GetComponent<Button>() == null)
            {
                row.IconContainer.AddComponent<Button>();
            }
            row.QuantityPlayerOwnsText.transform.SetParent(row.Quantity.transform, false);
            row.QuantityOfItems.text = "1";
        }
    }
}

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    /// <summary>
    /// The arrangement a shop row's prefab gives its parts: the owned count's text sits in the
    /// owned-count box, and the quantity to trade starts at one.
    /// </summary>
    public class AvailabilityViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var row = GetComponent<AvailabilityPresenter>();
            if (row == null)
            {
                return;
            }

            row.QuantityPlayerOwnsText.transform.SetParent(row.Quantity.transform, false);
            row.QuantityOfItems.text = "1";
        }
    }
}

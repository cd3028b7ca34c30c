using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// The arrangement the possession icon's prefab gives its parts: the count's text sits in the
    /// count's box, so hiding the box hides the count.
    /// </summary>
    public class ThingPossessionViewLayout : MonoBehaviour
    {
        private void Awake()
        {
            var thing = GetComponent<ThingPossessionPresenter>();
            if (thing != null)
            {
                thing.QuantityText.transform.SetParent(thing.Quantity.transform, false);
            }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    /// <summary>
    /// The count shown on a button's badge: a child text that is visible only while the count is
    /// above zero.
    /// </summary>
    public class NotificationBadge : MonoBehaviour
    {
        public Text Label;

        public int Count { get; private set; }

        public void Set(int count)
        {
            Count = Mathf.Max(0, count);
            if (Label == null)
            {
                var child = new GameObject("Notification");
                child.transform.SetParent(transform, false);
                Label = child.AddComponent<Text>();
            }
            Label.text = Count.ToString();
            Label.gameObject.SetActive(Count > 0);
        }
    }
}

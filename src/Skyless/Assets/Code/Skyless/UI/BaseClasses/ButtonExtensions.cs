using System;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    public static class ButtonExtensions
    {
        /// <summary>
        /// Makes the action the button's only click listener; listeners added after this call run
        /// beside it.
        /// </summary>
        public static void SetOnClick(this Button button, Action action)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => action());
        }

        /// <summary>
        /// Adds to the count on the button's notification badge (a negative number takes away).
        /// </summary>
        public static void UpdateNotification(this Button button, int number)
        {
            var badge = Badge(button);
            badge.Set(badge.Count + number);
        }

        /// <summary>
        /// Sets the count on the button's notification badge; zero hides it.
        /// </summary>
        public static void SetNotification(this Button button, int number)
        {
            Badge(button).Set(number);
        }

        private static NotificationBadge Badge(Button button)
        {
            var badge = button.GetComponent<NotificationBadge>();
            return badge != null ? badge : button.gameObject.AddComponent<NotificationBadge>();
        }
    }
}

/*
 * Clears the current EventSystem selection, leaving no UI object focused, whenever LoseFocus is
 * invoked.
 */
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.UI.Utility_Scripts
{
    public class LoseFocusOnPress : UnityEngine.MonoBehaviour
    {
        public void LoseFocus()
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}

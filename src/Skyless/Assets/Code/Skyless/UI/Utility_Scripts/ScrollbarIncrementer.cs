using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Utility_Scripts
{
    /// <summary>
    /// A scroll arrow of the character progression view; nothing presses it.
    /// </summary>
    public class ScrollbarIncrementer : MonoBehaviour
    {
    }
}

/*
 * Bazaar panel controller contract: setting title and copy text, toggling, redrawing when open,
 * storing the index button GameObject, and index switching.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IBazaarController : IController
    {
        void SetBazaarText(string title, string copy);
        void Toggle();
        void RedrawBazaarIfOpen();
        void StoreBazaarIndexButton(GameObject bazButton);
        void ProcessIndexSwitching();
    }
}

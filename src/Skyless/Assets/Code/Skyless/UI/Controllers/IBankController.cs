/*
 * Bank panel controller contract: toggling, redrawing always or only when open, index switching,
 * and storing the bank's index button GameObject.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IBankController: IController
    {
        void Toggle();
        void RedrawBank();
        void ProcessIndexSwitching();
        void RedrawBankIfOpen();
        void StoreBankIndexButton(GameObject bankButton);
    }
}

/*
 * Keeps the hold and bank controllers once they register themselves, and forwards open checks,
 * redraws and hold transfers to them. Each call returns false or does nothing while the matching
 * controller is unset, so callers can use these methods before any controller exists.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class BankService : IBankService
    {
        private HoldController _holdController;
        private BankController _bankController;

        public void StoreHoldController(HoldController holdController)
        {
            _holdController = holdController;
        }
        
        /// <summary>
        /// BankController calls this from its constructor and again on every Toggle, so the
        /// instance that last opened the bank is the one RedrawBank reaches.
        /// </summary>
        public void StoreBankController(BankController bankController)
        {
            _bankController = bankController;
        }

        public bool HoldIsOpen()
        {
            if (_holdController == null)
                return false;
            return _holdController.IsOpen();
        }

        public void RedrawHold()
        {
            if (_holdController == null)
                return;
            _holdController.RedrawHoldIfOpen();
        }

        public void RedrawBank()
        {
            if (_bankController == null)
                return;
            _bankController.RedrawBank();
        }
        
        /// <summary>
        /// Adds one unit of the quality to the character's hold. Like the redraw methods, this
        /// skips the redraw when no hold controller has been stored.
        /// </summary>
        public void TransferItemToHold(Quality item, SkylessCharacter character)
        {
            character.AcquireQuality(item, 1);
            RedrawHold();
        }
    }
}

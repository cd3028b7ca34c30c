/*
 * Holds whichever UI controllers have registered through the Assign methods, plus a record of
 * which port index section is open, and on request asks each registered controller to redraw.
 * Controllers not yet assigned are skipped, so redraw calls do nothing for them before they
 * register. The three public redraw methods differ only in whether the hold and shop are fully
 * redrawn; when the shop is left out it still refreshes its currency. The storylet, bank and
 * bazaar calls are also gated on the open-section flags that PortIndexOpened sets.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Redraws whichever of the port's panels are open after the character changed. The panels
    /// register themselves; the port index says which sections are open.
    /// </summary>
    public class UIRedrawService : IUIRedrawService
    {
        /// <summary>
        /// Each controller field stays null until its Assign method runs, and Redraw null-checks
        /// every one it calls.
        /// </summary>
        private IShopController _shop;
        private IHoldController _hold;
        private IPossessionsController _possessions;
        private IStoryletController _storylets;
        private IShipyardController _shipyard;
        private IBankController _bank;
        private IBazaarController _bazaar;
        private IJournalController _journal;
        private IOfficersController _officers;
        private IProfileController _profile;

        /// <summary>
        /// These flags change only through PortIndexOpened; Redraw reads AreaOpen, BankOpen and
        /// BazaarOpen.
        /// </summary>
        public bool AreaOpen { get; private set; }
        public bool ShopOpen { get; private set; }
        public bool ShipyardOpen { get; private set; }
        public bool BankOpen { get; private set; }
        public bool BazaarOpen { get; private set; }

        public void UiRedraw()
        {
            Redraw(true, true);
        }

        public void UiRedrawIgnoreHoldAndShop()
        {
            Redraw(false, false);
        }

        public void UiRedrawIgnoreShop()
        {
            Redraw(true, false);
        }

        private void Redraw(bool hold, bool shop)
        {
            if (hold && _hold != null)
                _hold.RedrawHoldIfOpen();
            // With the shop left out, an assigned shop still refreshes its currency:
            // UiRedrawIgnoreShop and UiRedrawIgnoreHoldAndShop both reach the else branch.
            if (shop && _shop != null)
                _shop.RedrawShopIfOpen();
            else if (_shop != null)
                _shop.UpdateCurrencyIfOpen();
            if (_possessions != null)
                _possessions.RedrawPossessionsIfOpen();
            // The storylet notifier count is updated only while the area section is open.
            if (_storylets != null && AreaOpen)
                _storylets.UpdateStoryletNotifierNumber();
            if (_bank != null && BankOpen)
                _bank.RedrawBankIfOpen();
            if (_bazaar != null && BazaarOpen)
                _bazaar.RedrawBazaarIfOpen();
            if (_journal != null)
                _journal.RedrawJournalIfOpen();
            if (_officers != null)
                _officers.RedrawOfficersIfOpen();
            if (_profile != null)
                _profile.RedrawProfileIfOpen();
        }

        public void AssignShop(IShopController shopController) { _shop = shopController; }
        public void AssignHold(IHoldController holdController) { _hold = holdController; }
        public void AssignPossessions(IPossessionsController posController) { _possessions = posController; }
        public void AssignStoryletController(IStoryletController storyletController) { _storylets = storyletController; }
        public void AssignShipyardController(IShipyardController shipyardController) { _shipyard = shipyardController; }
        public void AssignBankController(IBankController bankController) { _bank = bankController; }
        public void AssignBazaarController(IBazaarController bazaarController) { _bazaar = bazaarController; }
        public void AssignJournalController(IJournalController journalController) { _journal = journalController; }
        public void AssignOfficersController(IOfficersController officersController) { _officers = officersController; }
        public void AssignProfileController(IProfileController profileController) { _profile = profileController; }

        /// <summary>
        /// Opening one section of the port index closes the others.
        /// </summary>
        public void PortIndexOpened(bool area = false, bool shop = false, bool shipyard = false, bool bank = false, bool bazaar = false)
        {
            // Every flag is assigned, so any argument left out resets to false; for example
            // PortIndexOpened(bank: true) leaves BankOpen true and the other four false.
            AreaOpen = area;
            ShopOpen = shop;
            ShipyardOpen = shipyard;
            BankOpen = bank;
            BazaarOpen = bazaar;
        }

        public IList<IEquipment> ReturnUnslottedEquipment()
        {
            // With no hold registered, a new empty list is returned rather than null.
            return _hold == null ? new List<IEquipment>() : _hold.ReturnUnslottedEquipment();
        }
    }
}

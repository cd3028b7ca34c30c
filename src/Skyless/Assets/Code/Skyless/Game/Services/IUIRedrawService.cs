/*
 * Declares a central UI redraw service. Controllers for shop, hold, possessions, storylets,
 * shipyard, bank, bazaar, journal, officers and profile are registered through Assign methods.
 * Redraws can then run across them in one call. Each controller is passed as an interface, so the
 * service depends only on those contracts.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IUIRedrawService
    {
        void UiRedraw();
        /// <summary>
        /// The two narrower variants leave out the hold and shop, or only the shop.
        /// </summary>
        void UiRedrawIgnoreHoldAndShop();
        void UiRedrawIgnoreShop();
        void AssignShop(IShopController shopController);
        void AssignHold(IHoldController holdController);
        void AssignPossessions(IPossessionsController posController);
        void AssignStoryletController(IStoryletController storyletController);
        void AssignShipyardController(IShipyardController shipyardController);
        void AssignBankController(IBankController bankController);
        void AssignBazaarController(IBazaarController bazaarController);
        void AssignJournalController(IJournalController journalController);
        void AssignOfficersController(IOfficersController officersController);
        void AssignProfileController(IProfileController profileController);
        /// <summary>
        /// All five flags default to false, so a caller names only the index entries it opened, for
        /// example PortIndexOpened(shop: true).
        /// </summary>
        void PortIndexOpened(bool area = false, bool shop = false, bool shipyard = false, bool bank = false, bool bazaar = false);
        IList<IEquipment> ReturnUnslottedEquipment();
    }
}

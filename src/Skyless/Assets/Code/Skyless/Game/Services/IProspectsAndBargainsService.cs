/*
 * Declares the port trading contract for bargains and prospects. It takes a dock id and a tags
 * string when the player docks, and lists the port's bargains. It looks up bargains and prospects
 * by id, adjusts stock and demand by int amounts, removes or abandons prospects, and asks for
 * bazaar and hold redraws.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Controllers;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IProspectsAndBargainsService
    {
        void Init();
        /// <summary>
        /// Both store methods take the concrete HoldController and BazaarController types, not the
        /// IHoldController and IBazaarController interfaces in the controllers namespace.
        /// </summary>
        void StoreHoldController(HoldController holdController);
        void StoreBazaarController(BazaarController bazaarController);
        void PlayerDocked(int dockId, string tags);
        System.Collections.Generic.List<Bargain> ReturnPortBargains();
        Bargain ReturnBargain(int id);
        Prospect ReturnProspect(int id);
        void AdjustBargainStock(int bargainId, int bought);
        void AdjustProspectDemand(int prospectId, int sold);
        void ProcessBargainPurchase(int id, int stockBought);
        int ReturnBargainStock(int id);
        int ReturnProspectDemand(int id);
        void AbandonProspect(Prospect prospect);
        void RemoveProspect(Prospect prospect);
        void RedrawBazaarAndHoldIfOpen();
        void RedrawHoldIfOpen();
        bool DoesSettingHaveBargin(int settingID);
    }
}

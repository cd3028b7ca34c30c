/*
 * Declares shop queries and trading over Priderel Shop, Quality and Availability types. Shops are
 * fetched by setting id, filtered for eligibility, and split from shipyards. A transaction is
 * checked for validity and then processed with a value and an item count.
 */
using System.Collections.Generic;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IShopService
    {
        IEnumerable<Shop> GetShopsGivenSetting(int settingId);
        IEnumerable<Shop> RemoveIneligibleShops(IEnumerable<Shop> currentExchange);
        IEnumerable<Shop> GivenShopsFilterOutShipyards(IEnumerable<Shop> shops);
        bool IsShopAShipyard(Shop shop);
        void ProcessTransaction(Quality transactionItem, Quality purchaseQuality, int valueOfTransaction,
            int amountOfItemsInTransaction);

        int ReturnCharactersWealthGivenPurchaseQuality(Quality purchaseQuality);
        bool CheckTransactionsValidity(bool buying, Quality purchaseQuality, Availability item, int quantity);
        /// <summary>
        /// Returns ShopService.ShipTradeStats, a type nested in the concrete ShopService class, so
        /// this interface depends on that class.
        /// </summary>
        ShopService.ShipTradeStats ReturnShipTradeStats(Quality ship);
        List<Availability> ReturnShipsInShop(Shop shop);
        int ReturnCurrentTrainsValue(Quality currentTrain);
    }
}

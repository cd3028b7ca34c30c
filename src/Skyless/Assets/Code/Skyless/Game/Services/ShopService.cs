/*
 * Answers shop questions for the current character. Shops come from the exchange of a setting and
 * are narrowed to those whose quality requirements the character meets. A shop counts as a
 * shipyard when it sells a quality assigned to the current-locomotive slot. Buy and sell checks
 * compare the character's quality levels with prices and stock, and ProcessTransaction applies the
 * result and plays a sound. The sound service is field-injected, so it is set only after
 * construction.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssocExtensions;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UnityEngine;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class ShopService : IShopService
    {
        private readonly IExchangeRepository _exchangeRepository;
        private readonly ISettingRepository _settingRepository;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IEquipmentService _equipmentService;
        private readonly ILogger _logger;
        [Inject] private ISFXService _sfxService;

        public ShopService(IExchangeRepository exchangeRepository,
            ISettingRepository settingRepository,
            ICharacterService characterService,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IEquipmentService equipmentService,
            ILogger logger)
        {
            _exchangeRepository = exchangeRepository;
            _settingRepository = settingRepository;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _equipmentService = equipmentService;
            _logger = logger;
        }

        public IEnumerable<Shop> GetShopsGivenSetting(int settingId)
        {
            // A setting without an exchange gives an empty list rather than null.
            var locationSetting = _settingRepository.Get(settingId);
            if (locationSetting.Exchange == null)
            {
                Debug.Log("No Exchange was found at Setting: " + locationSetting.Name);
                return new List<Shop>();
            }

            var exchange = _exchangeRepository.Get(_settingRepository.Get(settingId).Exchange.Id);

            return exchange.Shops;
        }

        public IEnumerable<Shop> RemoveIneligibleShops(IEnumerable<Shop> shops)
        {
            // Where is lazy, so eligibility is checked against whichever character is current when
            // the result is enumerated, not when this method is called.
            var eligibleShops = shops.Where(x => x.QualitiesRequired.OpenFor(_characterService.CurrentCharacter));

            return eligibleShops;
        }

        public IEnumerable<Shop> GivenShopsFilterOutShipyards(IEnumerable<Shop> shops)
        {
            // ToList makes this filter eager, unlike RemoveIneligibleShops.
            var returnList = shops.Where(shop => !IsShopAShipyard(shop)).ToList();

            return returnList;
        }

        public int ReturnCurrentTrainsValue(Quality currentTrain)
        {
            var allExchanges = _exchangeRepository.GetAll();
            Availability trainAvailability = null;
            // The break leaves only the shop loop, so later exchanges are still searched and the
            // last exchange with a matching shop sets the price. If two exchanges sell the train
            // at 100 and 80, in that order, this returns 80. No match returns 0.
            foreach (var exchange in allExchanges)
            {
                foreach (var shop in exchange.Shops)
                {
                    var locoAvailability = shop.Availabilities.FirstOrDefault(x => x.Quality == currentTrain);
                    if (locoAvailability != null)
                    {
                        trainAvailability = locoAvailability;
                        break;
                    }
                }
            }

            if (trainAvailability != null)
            {
                return trainAvailability.SellPrice;
            }
            
            return 0;
        }

        public ShipTradeStats ReturnShipTradeStats(Quality ship)
        {
            ShipTradeStats stats = new ShipTradeStats();

            // A stat with no matching enhancement stays 0, and if two enhancements name the same
            // quality, the later one's level wins.
            foreach (var enhancement in ship.Enhancements)
            {
	            if (enhancement.AssociatedQuality == _wellKnownQualityProvider.MaxHull())
	            {
		            stats.Armour = enhancement.Level;
	            }
				if (enhancement.AssociatedQuality == _wellKnownQualityProvider.MaxHold())
	            {
		            stats.Hold = enhancement.Level;
	            }
				if (enhancement.AssociatedQuality == _wellKnownQualityProvider.Quarters())
	            {
		            stats.Quarters = enhancement.Level;
	            }
            }

            return stats;
        }

        public class ShipTradeStats
        {
            public int Armour;
            public int Hold;
            public int Quarters;
        }

        public List<Availability> ReturnShipsInShop(Shop shop)
        {
            List<Availability> ships = new List<Availability>();
            foreach (Availability availability in shop.Availabilities)
            {
                // A null quality is logged and skipped, and the remaining availabilities are still
                // checked.
                if (availability.Quality == null)
                {
                    _logger.LogWarning("Quality on shop availability was null");
                    continue;
                }
                if (availability.Quality.AssignToSlot != null && availability.Quality.AssignToSlot == _wellKnownQualityProvider.CurrentLocomotive())
                {
                    ships.Add(availability);
                }
            }

            return ships;
        }

        public bool IsShopAShipyard(Shop shop)
        {
            foreach (Availability availability in shop.Availabilities)
            {
                // A null quality ends the scan with false, so the availabilities after it are not
                // checked.
                if (availability.Quality == null)
                {
                    _logger.LogWarning("Quality on shop availability was null");
                    return false;
                }
                if (availability.Quality.AssignToSlot != null && availability.Quality.AssignToSlot == _wellKnownQualityProvider.CurrentLocomotive())
                {
                    return true;
                }
            }

            return false;
        }

        public void ProcessTransaction(Quality transactionItem, Quality purchaseQuality, int valueOfTransaction, int amountOfItemsInTransaction)
        {
            // Both qualities change by exactly the amounts passed in, and the shop purchase sound
            // plays on every call.
            _characterService.CurrentCharacter.AcquireQuality(transactionItem, amountOfItemsInTransaction);
            _characterService.CurrentCharacter.AcquireQuality(purchaseQuality, valueOfTransaction);

            _sfxService.Play(_sfxService.SFXList.ShopPurchase);
        }

        public bool CheckTransactionsValidity(bool buying, Quality purchaseQuality, Availability item, int quantity)
        {
            if (buying)
            {
                // Crew can only be bought while current crew is below quarters. The check ignores
                // quantity, so with crew at 3 and quarters at 5, buying 4 still passes here.
                if (item.Quality == _wellKnownQualityProvider.Crew() && _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew()) >= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()))
                {
                    return false;
                }

                // For example, a cost of 25 and a quantity of 4 need a level of at least 100 in
                // the purchase quality.
                return ReturnCharactersWealthGivenPurchaseQuality(purchaseQuality) >= item.Cost * quantity;
            }
            else
            {
                if (quantity == 0)
                {
                    return false;
                }

                // Only copies not slotted as equipment count as sellable; see
                // ReturnAvailibilityQuantityOnCharacter.
                return ReturnAvailibilityQuantityOnCharacter(item) >= quantity;
            }
        }

        public int ReturnCharactersWealthGivenPurchaseQuality(Quality purchaseQuality)
        {
            return _characterService.CurrentCharacter.GetEffectiveQualityLevel(purchaseQuality);
        }

        public int ReturnAvailibilityQuantityOnCharacter(Availability availablity)
        {
            // For slot categories, equipped copies are subtracted: owning 3 with 1 slotted leaves
            // 2.
            var stockQty = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availablity.Quality);
            if (_equipmentService.IsSlotCategory(availablity.Quality.Category))
            {
                stockQty -= _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(_characterService.CurrentCharacter, availablity.Quality.Id);
            }

            return stockQty;
        }
    }
}

/*
 * Keeps the current character's held bargains and prospects in step with the in-game date, port by
 * port. On docking, PlayerDocked rebuilds the candidate pools from the repositories and stores the
 * dock's tag string. It then expires held entries and draws new ones, each stamped with the
 * current setting and a deadline ADDED_DATE_TIME ahead. A candidate must have a tag string that
 * matches a dock tag; names containing "[ALWAYS]" are taken first in list order and the rest are
 * drawn at random. The public methods let the bazaar and hold UI read, adjust and remove held
 * entries and ask their controllers to redraw. Init must run before PlayerDocked, because it
 * creates the collections the other methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.Utilities.Logging;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class ProspectsAndBargainsService : IProspectsAndBargainsService
    {
        #region Private variables

        /// <summary>
        /// Catalog prospects open for the current character, without "Reuse" in their tags and not
        /// already held; UpdateAvailableBargainAndProspects rebuilds this list.
        /// </summary>
        private List<Prospect> AvailableProspects;

        /// <summary>
        /// Same rules as AvailableProspects, applied to bargains, which also need a non-null Offer.
        /// </summary>
        private List<Bargain> AvailableBargains;

        /// <summary>
        /// Setting ids recorded when a held bargain expires while the character is in a different
        /// setting; PlayerDocked removes the docked id, and DoesSettingHaveBargin reports
        /// membership.
        /// </summary>
        private HashSet<int> SettingsWithBargins;

        /// <summary>
        /// Only stores dependencies; the lists and set stay null until Init runs.
        /// </summary>
        public ProspectsAndBargainsService(ICharacterService characterService, IProspectRepository prospectRepository, 
            IBargainRepository bargainRepository, IWellKnownQualityProvider wellKnownQualityProvider, ILogger logger, 
            IGameState gameState)
        {
            _characterService = characterService;
            _prospectRepository = prospectRepository;
            _bargainRepository = bargainRepository;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _logger = logger;
            _gameState = gameState;
        }

        private readonly ICharacterService _characterService;
        private readonly IProspectRepository _prospectRepository;
        private readonly IBargainRepository _bargainRepository;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ILogger _logger;
        private readonly IGameState _gameState;
        private HoldController _holdController;
        private BazaarController _bazaarController;
        /// <summary>
        /// Added to the current Date quality level to form each new entry's DateTimer; at date 100
        /// the deadline is 130, and the entry expires at the first check where the date is 130 or
        /// more.
        /// </summary>
        private const int ADDED_DATE_TIME = 30;
        private const int BARGAINS_TO_SELECT = 1;
        private const int PROSPECTS_TO_SELECT = 2;
        /// <summary>
        /// Comma-separated tag string from the last dock; PlayerDocked sets it before the reset
        /// checks read it through GetTags.
        /// </summary>
        private string currentBazaarTags;

        #endregion
        #region Initialization

        /// <summary>
        /// Creates the collections and fills the pools; PlayerDocked needs them.
        /// </summary>
        public void Init()
        {
            AvailableProspects = new List<Prospect>();
            AvailableBargains = new List<Bargain>();
            SettingsWithBargins = new HashSet<int>();
            UpdateAvailableBargainAndProspects();
        }

        /// <summary>
        /// May stay unset; the redraw methods skip a null controller.
        /// </summary>
        public void StoreHoldController(HoldController holdController)
        {
            _holdController = holdController;
        }

        public void StoreBazaarController(BazaarController bazaarController)
        {
            _bazaarController = bazaarController;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// The tags must be stored before both reset checks because each one reads
        /// currentBazaarTags; bargains are checked before prospects.
        /// </summary>
        public void PlayerDocked(int dockID, string tags)
        {
            if (SettingsWithBargins.Contains(dockID))
                SettingsWithBargins.Remove(dockID);

            UpdateAvailableBargainAndProspects();
            UpdateBazaarTags(tags);
            BargainResetCheck();
            ProspectResetCheck();
        }

        private void UpdateAvailableBargainAndProspects()
        {
            var prospects = _prospectRepository.GetAll().ToList();
            // Dropping null Tags and Name here keeps later Tags.ToLower and Name.Contains calls
            // from throwing.
            prospects = prospects.Where(x => x.Tags != null && x.Name != null).ToList();

            // Contains("Reuse") is a case-sensitive substring test on the whole tag string.
            AvailableProspects = prospects.Where(x => x.Tags.Contains("Reuse") == false && x.OpenFor(_characterService.CurrentCharacter)).ToList();

            // Held prospects are removed by the equality Contains uses, so one prospect is never
            // offered twice.
            foreach (var playerProspect in _characterService.CurrentCharacter.PlayerProspects)
                if (AvailableProspects.Contains(playerProspect.Prospect))
                    AvailableProspects.Remove(playerProspect.Prospect);

            var bargains = _bargainRepository.GetAll().ToList();
            bargains = bargains.Where(x => x.Tags != null && x.Name != null && x.Offer != null).ToList();
            
            AvailableBargains = bargains.Where(x => x.Tags.Contains("Reuse") == false && x.OpenFor(_characterService.CurrentCharacter)).ToList();

            foreach (var playerBargain in _characterService.CurrentCharacter.PlayerBargains)
                if (AvailableBargains.Contains(playerBargain.Bargain))
                    AvailableBargains.Remove(playerBargain.Bargain);
        }

        private void UpdateBazaarTags(string tags)
        {
            currentBazaarTags = tags;
        }

        private void BargainResetCheck()
        {
            var bargainsToPick = new List<Bargain>();
            int currentDate = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date());
            // A copy, so removing from PlayerBargains inside the loop does not change the
            // collection being enumerated.
            var currentBargains = _characterService.CurrentCharacter.PlayerBargains.ToList();

            if (currentBargains.Count > 0)
            {
                foreach (var currentBargain in currentBargains)
                {
                    if (currentDate >= currentBargain.DateTimer)
                    {
                        // Only expired bargains from another setting are recorded; expiring one
                        // here leaves the set unchanged.
                        if (SettingsWithBargins.Contains(currentBargain.Setting.Id) == false && currentBargain.Setting != _characterService.CurrentCharacter.Setting)
                            SettingsWithBargins.Add(currentBargain.Setting.Id);

                        _characterService.CurrentCharacter.PlayerBargains.Remove(currentBargain);
                    }
                }

                // Refreshing returns expired bargains to the pool; if a bargain is still held for
                // this setting, no new one is drawn.
                UpdateAvailableBargainAndProspects();
                if (_characterService.CurrentCharacter.PlayerBargains.Any(x => x.Setting == _characterService.CurrentCharacter.Setting))
                    return;
            }

            string[] currentTags = GetTags(currentBazaarTags);
            var availableCurrentTags = new List<Bargain>();
            var alwaysAvailableOffers = new List<Bargain>();
            foreach (var availableBargain in AvailableBargains)
            {
                if (availableBargain.Name == null)
                    continue;

                bool tagCheck = true;

                // If the current Availible Bargain has Tags, we want to check and see if they are among the current Tags.
                if (availableBargain.Tags != null)
                    tagCheck = currentTags.Contains(availableBargain.Tags.ToLower());

                if (tagCheck)
                {
                    if (availableBargain.Name.Contains("[ALWAYS]"))
                        alwaysAvailableOffers.Add(availableBargain);
                    else
                        availableCurrentTags.Add(availableBargain);
                }
            }

            int num = 0;

            // We only envitablly want to pick one bargin per Settings
            for (int i = 0; i < BARGAINS_TO_SELECT; i++)
            {
                // If there are any that has been marked as [ALWAYS]; then pick these first.
                if (alwaysAvailableOffers.Count > 0)
                {
                    bargainsToPick.Add(alwaysAvailableOffers[0]);
                    alwaysAvailableOffers.RemoveAt(0);
                }
                else if (availableCurrentTags.Count > 0)
                {
                    // The int overload of Random.Range excludes the upper bound, so num is always
                    // a valid index.
                    num = UnityEngine.Random.Range(0, availableCurrentTags.Count);
                    bargainsToPick.Add(availableCurrentTags[num]);
                    availableCurrentTags.RemoveAt(num);
                }
            }

            foreach (var bargain in bargainsToPick)
            {
                // Stock starts at the bargain's Stock, and the entry is tied to the character's
                // setting at draw time.
                var newBargainData = new BargainDataModel(bargain.Id, bargain, currentDate + ADDED_DATE_TIME, _characterService.CurrentCharacter.Setting, bargain.Stock);
                _characterService.CurrentCharacter.PlayerBargains.Add(newBargainData);
            }

            // Refreshing removes the newly held bargains from the pool.
            UpdateAvailableBargainAndProspects();
        }

        private void ProspectResetCheck()
        {
            // Only unaccepted prospects, or accepted ones with no demand left, can expire; an
            // accepted prospect with demand left stays held past its deadline.
            var currentProspectDataModels = _characterService.CurrentCharacter.PlayerProspects.Where(x => x.Accepted == false || x.Accepted && x.DemandLeft == 0).ToList();

            // Reset the player's held prospects, if required. 
            int currentDate = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date());
            if (currentProspectDataModels.Count > 0)
            {
                foreach (var currentData in currentProspectDataModels)
                {
                    if (currentDate >= currentData.DateTimer)
                        _characterService.CurrentCharacter.PlayerProspects.Remove(currentData);
                }

                UpdateAvailableBargainAndProspects();
            }

            var prospectsToPick = new List<Prospect>();

            // Number still to draw is 2 minus the unexpired prospects held for this setting: with
            // one held, one is drawn; if the result is zero or less, the loop below does not run.
            int prospectCount =
                PROSPECTS_TO_SELECT - _characterService.CurrentCharacter.PlayerProspects.Count(x =>
                    x.Setting == _characterService.CurrentCharacter.Setting && x.DateTimer > currentDate);

            string[] currentTags = GetTags(currentBazaarTags);
            // Tags and Name are non-null here because the pool was filtered when it was built.
            var availableCurrentTags = AvailableProspects.Where(x => currentTags.Contains(x.Tags.ToLower())).Where(x => !x.Name.Contains("[ALWAYS]")).ToList();
            var alwaysAvailableOffers = AvailableProspects.Where(x => currentTags.Contains(x.Tags.ToLower())).Where(x => x.Name.Contains("[ALWAYS]")).ToList();

            var num = 0;

            // We want to make sure that this actually picks two prospects per setting. 
            for (int i = 0; i < prospectCount; i++)
            {
                // If there are any that has been marked as [ALWAYS]; then pick these first.
                if (alwaysAvailableOffers.Count > 0)
                {
                    prospectsToPick.Add(alwaysAvailableOffers[0]);
                    alwaysAvailableOffers.RemoveAt(0);
                }
                else if (availableCurrentTags.Count > 0)
                {
                    num = UnityEngine.Random.Range(0, availableCurrentTags.Count);
                    prospectsToPick.Add(availableCurrentTags[num]);
                    availableCurrentTags.RemoveAt(num);
                }
            }

            foreach (var prospect in prospectsToPick)
            {
                // New prospects start unaccepted, with their full Demand left.
                var newProspectDataModel = new ProspectDataModel(prospect.Id, prospect, currentDate + ADDED_DATE_TIME, _characterService.CurrentCharacter.Setting, false, prospect.Demand);
                _characterService.CurrentCharacter.PlayerProspects.Add(newProspectDataModel);
            }

            UpdateAvailableBargainAndProspects();
        }

        #region BazaarUI

        public List<Bargain> ReturnPortBargains()
        {
            // Sold-out bargains are hidden; ReturnPortProspects does not filter by remaining
            // demand.
            return _characterService.CurrentCharacter.PlayerBargains.Where(x => x.Setting == _characterService.CurrentCharacter.Setting && x.StockLeft > 0).Select(y => y.Bargain).ToList();
        }

        public List<Prospect> ReturnPortProspects()
        {
            return _characterService.CurrentCharacter.PlayerProspects.Where(x => x.Setting == _characterService.CurrentCharacter.Setting).Select(y => y.Prospect).ToList();
        }

        public Bargain ReturnBargain(int id)
        {
            // Matches the first held entry with this bargain id in any setting.
            var bargain = _characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == id);
            if (bargain == null)
            {
                _logger.LogWarning($"Player bargain not found ({id})");
                return null;
            }

            return bargain.Bargain;
        }

        public int ReturnBargainStock(int id)
        {
            var bargain = _characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == id);
            if (bargain == null)
                return 0;
            
            return bargain.StockLeft; 
        }

        /// <summary>
        /// Subtracts bought from StockLeft of the first held entry with that id; nothing happens if
        /// none is held.
        /// </summary>
        public void AdjustBargainStock(int bargainId, int bought)
        {
            if (_characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == bargainId) != null)
            {
                int currentStock = _characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == bargainId).StockLeft;
                _characterService.CurrentCharacter.PlayerBargains.FirstOrDefault(x => x.Bargain.Id == bargainId).StockLeft = currentStock - bought;
            }
        }

        /// <summary>
        /// Same pattern as AdjustBargainStock, applied to DemandLeft.
        /// </summary>
        public void AdjustProspectDemand(int prospectId, int sold)
        {
            if (_characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect.Id == prospectId) != null)
            {
                int currentDemand = _characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect.Id == prospectId).DemandLeft;
                _characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect.Id == prospectId).DemandLeft = currentDemand - sold;
            }
        }

        public Prospect ReturnProspect(int id)
        {
            var prospect = _characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect.Id == id);
            if (prospect == null)
            {
                _logger.LogWarning($"Player prospect not found ({id})");
                return null;
            }
            return prospect.Prospect;
        }

        public int ReturnProspectDemand(int id)
        {
            var prospect = _characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect.Id == id);
            if (prospect == null)
                return 0;

            return prospect.DemandLeft;
        }

        /// <summary>
        /// Stock is reduced first, then the bargain's Offer quality is granted, once per unit
        /// bought.
        /// </summary>
        public void ProcessBargainPurchase(int id, int stockBought)
        {
            var bargain = ReturnBargain(id);
            AdjustBargainStock(id, stockBought);
            _characterService.CurrentCharacter.AcquireQuality(bargain.Offer, stockBought);
        }

        /// <summary>
        /// Sets every quality the prospect affects to level 0 before dropping it; the pool is not
        /// refreshed, so the prospect stays out of AvailableProspects until the next refresh.
        /// </summary>
        public void AbandonProspect(Prospect prospect)
        {
            var abandonedProspect = _characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect == prospect);

            if (abandonedProspect != null)
            {
                foreach (ProspectQEffect assoc in abandonedProspect.Prospect.QualitiesAffected)
                {
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(assoc.AssociatedQuality, 0);
                }

                _characterService.CurrentCharacter.PlayerProspects.Remove(abandonedProspect);
            }

            RedrawBazaarAndHoldIfOpen();
        }

        /// <summary>
        /// Drops the held prospect without touching qualities, then refreshes the pool so it can be
        /// offered again.
        /// </summary>
        public void RemoveProspect(Prospect prospect)
        {
            var removedProspect = _characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x => x.Prospect == prospect);

            if (removedProspect != null)
            {
                _characterService.CurrentCharacter.PlayerProspects.Remove(removedProspect);
            }

            UpdateAvailableBargainAndProspects();
            RedrawBazaarAndHoldIfOpen();
        }

        /// <summary>
        /// Each controller redraws only if it was stored.
        /// </summary>
        public void RedrawBazaarAndHoldIfOpen()
        {
            if (_holdController != null)
                _holdController.RedrawHoldIfOpen();

            if (_bazaarController != null)
                _bazaarController.RedrawBazaarIfOpen();
        }

        public void RedrawHoldIfOpen()
        {
            if (_holdController != null)
                _holdController.RedrawHoldIfOpen();
        }
        #endregion
        #region

        /// <summary>
        /// Removes every space, lowercases the string and splits it on commas: "Market, Docks"
        /// becomes ["market","docks"].
        /// </summary>
        private static string[] GetTags(string tagString)
        {
            tagString = tagString.Replace(" ", string.Empty);

            return tagString.ToLower().Split(',');
        }
        #endregion
        /// <summary>
        /// True when a bargain for this setting expired elsewhere and the character has not docked
        /// at that id since.
        /// </summary>
        public bool DoesSettingHaveBargin(int settingID)
        {
            return SettingsWithBargins.Contains(settingID);
        }

        #endregion
    }
}

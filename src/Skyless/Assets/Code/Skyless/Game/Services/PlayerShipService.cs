/*
 * Finds player ship prefabs in the ship library by quality id and reads their blueprint sprites,
 * prefab names and per-category slot counts. Every lookup goes through GetShipFromLibrary, which
 * falls back to the first ship in the library when no prefab carries the requested id. An unknown
 * id therefore yields the first ship's data rather than nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using Random = System.Random;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class PlayerShipService : IPlayerShipService
    {
        private readonly IPlayerShipLibrary _shipLibrary;
        private readonly IGameState _gameState;
        private readonly ILogger _logger;
        private ICharacterService _characterService;
        private List<Quality> _allQualitiesRequiredByEquipment;
        private bool _initialised;

        public PlayerShipService(IPlayerShipLibrary shipLibrary, IGameState gameState, ILogger logger)
        {
            _shipLibrary = shipLibrary;
            _gameState = gameState;
            _logger = logger;
        }

        public Sprite ReturnShipBlueprint(int shipQualityId)
        {
            // Because of that fallback, the warning below is reached only when the library holds
            // no ships at all.
            var shipPrefab = GetShipFromLibrary(shipQualityId);
            if (shipPrefab != null)
            {
                return shipPrefab.BluePrint;
            }

            _logger.LogWarning($"Ship missing blueprint image ({shipQualityId})");
            return null;
        }

        /// <summary>
        /// Returns the prefab's GameObject name, which LocomotiveService appends to its Resources
        /// folder path to load the model.
        /// </summary>
        public string ReturnShipPrefabName(int shipQualityId)
        {
            var shipPrefab = GetShipFromLibrary(shipQualityId);
            return shipPrefab.gameObject.name;
        }

        private LocomotiveProperties GetShipFromLibrary(int qualityId)
        {
            // Returns the first match on QualityId, otherwise the library's first ship, and null
            // only when the library is empty.
            return _shipLibrary.PlayerShips.FirstOrDefault(x => x.QualityId == qualityId) ?? _shipLibrary.PlayerShips.FirstOrDefault();
        }

        /// <summary>
        /// Maps each of six slot categories to the matching count on the prefab, and returns 0 for
        /// any other category. Example: Category.Scout reads shipPrefab.Scout.
        /// </summary>
        public int ReturnSlotCategoryCount(int qualityId, Category cat)
        {
            var shipPrefab = GetShipFromLibrary(qualityId);
            if (cat == Category.Auxiliary)
            {
                return shipPrefab.Auxiliary;
            }
            if (cat == Category.Bridge)
            {
               return shipPrefab.Bridge;
            }
            if (cat == Category.Plating)
            {
                return shipPrefab.Plating;
            }
            if (cat == Category.SmallWeapon)
            {
                return shipPrefab.SmallWeapon;
            }
            if (cat == Category.LargeWeapon)
            {
                return shipPrefab.LargeWeapon;
            }
            if (cat == Category.Scout)
            {
                return shipPrefab.Scout;
            }

            return 0;
        }
    }
}

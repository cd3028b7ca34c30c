/*
 * Looks up a ship's blueprint sprite, its prefab name, and its slot count for a Category, each
 * keyed by quality id.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IPlayerShipService
    {
        Sprite ReturnShipBlueprint( int shipQualityId );
        string ReturnShipPrefabName( int shipQualityId );
        int ReturnSlotCategoryCount( int qualityId, global::Priderel.Interfaces.Enums.Category cat );
    }
}

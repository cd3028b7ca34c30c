/*
 * Editor-created asset that holds a session character's name, region and XP as plain public
 * fields, with no logic of its own.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [CreateAssetMenu(fileName = "Session Character", menuName = "Skyless Objects/Character/Session Character", order = 8)]
    public class SessionCharacterData : ScriptableObject
    {
        public string Name;
        public RegionData Region;
        public int XP;
    }
}

/*
 * Unity asset holding the experience level table; ILevelProgression.LevelProgression hands back
 * the same serialized array, not a copy.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    [CreateAssetMenu(fileName = "Skyless Level Progression", menuName = "Skyless Objects/Configuration/Skyless Level Progression", order = 2)]
    public class LevelProgression : ScriptableObject, ILevelProgression
    {
        public LevelProperties[] ExeperienceLevels;

        LevelProperties[] ILevelProgression.LevelProgression => ExeperienceLevels;
    }
}

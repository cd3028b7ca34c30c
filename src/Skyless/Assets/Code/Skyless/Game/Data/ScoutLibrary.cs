/*
 * Editor-created asset that holds a list of scouts and looks one up by its quality id.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Attributes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [CreateAssetMenu(fileName = "ScoutLibrary", menuName = "Skyless Objects/Equipment/Scout/Scout Library", order = 12)]
    [Serializable]
    public class ScoutLibrary: ScriptableObject, IScoutLibrary
    {
        public List<Scout> Scouts;

        public Scout GetByQualityId(int qualityId)
        {
            // Returns the first scout whose QualityId matches, so the earliest duplicate wins;
            // with no match the result is the default value.
            return Scouts.FirstOrDefault(x => x.QualityId == qualityId);
        }
    }
}

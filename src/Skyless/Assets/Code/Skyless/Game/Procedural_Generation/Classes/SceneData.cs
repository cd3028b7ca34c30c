/*
 * Defines a ScriptableObject library listing SceneData assets, creatable from the editor's asset
 * menu, and a serializable pairing of such a library with a count.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "SceneData", menuName = "Skyless Objects/Scenes/New Scene Library", order = 0)]
    public class SceneLibrary : ScriptableObject
    {
        public List<SceneData> ScenesInLibrary;
    }

    [System.Serializable]
    public class SceneCollectionData
    {
        public SceneLibrary Library;
        public int Count;
    }
}

/*
 * Declares a ScriptableObject library of RegionData, creatable from the asset menu, and a class
 * grouping a region's six scene libraries: decorations, discoveries, spectacles, and core, inner
 * and outer ports.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "RegionLibrary", menuName = "Skyless Objects/Regions/New Region Library", order = 1)]
    public class RegionLibrary : ScriptableObject
    {
        public RegionData[] SkylessRegions;
    }

    public class RegionSceneData
    {
        public SceneLibrary DecorationsData;
        public SceneLibrary DiscoveriesData;
        public SceneLibrary SpectaclesData;
        
        public SceneLibrary CorePortsData;
        public SceneLibrary InnerPortsData;
        public SceneLibrary OuterPortsData;


    }
}

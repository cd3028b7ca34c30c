using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// Definition of one region: where it lies, which scenes may fill each ring, and the
    /// experience given for exploring it and for finding its labels.
    /// </summary>
    [CreateAssetMenu(fileName = "RegionData", menuName = "Skyless Objects/Regions/New Region", order = 0)]
    public class RegionData : ScriptableObject
    {
        public string Id;
        public string Name;
        public WorldRegion WorldRegion;
        public bool Available;
        public Vector2 Position;
        public string SkyboxScene;

        public SceneData CenterSceneData;
        public SceneData[] InnerSceneData;
        public SceneData[] OuterSceneData;

        public int ExplorationExp;
        public int MajorLabelExp;
        public int MinorLabelExp;

        /// <summary>
        /// The outer radius of the region's last ring.
        /// </summary>
        public float Radius
        {
            get
            {
                var rings = GeographyConstants.GetRegionDimentions(WorldRegion).Rings;
                return rings[rings.Length - 1].Radius;
            }
        }
    }
}

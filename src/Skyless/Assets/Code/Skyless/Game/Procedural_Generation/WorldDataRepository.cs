/*
 * Answers region and scene lookups from the configuration's region array, treating a null array as
 * empty. Every lookup is a linear LINQ search, so on duplicate region ids or scene names the first
 * match in configuration order wins.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    /// <summary>
    /// The regions of the configuration and the scenes they list. A scene is found by its name,
    /// and the same SceneData instance the region lists is returned.
    /// </summary>
    public class WorldDataRepository : IWorldDataRepository
    {
        private readonly IConfiguration _configuration;

        public WorldDataRepository(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public RegionData[] GetAllRegions()
        {
            return _configuration.BaseGameRegions ?? new RegionData[0];
        }

        public RegionData GetRegion(Region region)
        {
            // The region must not be null, since its Id is read directly.
            return GetRegionData(region.Id);
        }

        public SceneData GetScene(SkylessScene scene)
        {
            if (scene == null)
            {
                return null;
            }
            // Scenes are searched region by region, each giving its centre, then inner, then outer
            // scenes; a scene name shared by two entries resolves to the first.
            return GetAllRegions().SelectMany(ScenesOf).FirstOrDefault(x => x.SceneName == scene.Name);
        }

        /// <summary>
        /// The name of the region with that id, or null.
        /// </summary>
        public string GetRegionById(string regionId)
        {
            var region = GetRegionData(regionId);
            return region == null ? null : region.Name;
        }

        public int ReturnExplorationExpForRegion(Region region)
        {
            // The region's id must be in the configuration: GetRegion returns null otherwise and
            // the field read throws. The same holds for the two methods below.
            return GetRegion(region).ExplorationExp;
        }

        public int ReturnMajorLabelExpForRegion(Region region)
        {
            return GetRegion(region).MajorLabelExp;
        }

        public int ReturnMinorLabelExpForRegion(Region region)
        {
            return GetRegion(region).MinorLabelExp;
        }

        private RegionData GetRegionData(string id)
        {
            return GetAllRegions().FirstOrDefault(x => x.Id == id);
        }

        private static IEnumerable<SceneData> ScenesOf(RegionData region)
        {
            var scenes = new List<SceneData>();
            if (region.CenterSceneData != null)
            {
                scenes.Add(region.CenterSceneData);
            }
            // Null inner or outer arrays count as empty, and null entries inside them are dropped
            // by the Where below.
            scenes.AddRange(region.InnerSceneData ?? new SceneData[0]);
            scenes.AddRange(region.OuterSceneData ?? new SceneData[0]);
            return scenes.Where(x => x != null);
        }
    }
}

using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public partial class WorldGenerator
    {
        /// <summary>
        /// Brings a saved world in line with the regions of the data: a region the world lacks is
        /// added, one whose rings no longer match its layout is made anew, and a position that no
        /// longer exists falls back to the centre of the first region.
        /// </summary>
        public void ValidateWorldData(GeneratedWorld world)
        {
            var regions = _worldDataRepository.GetAllRegions();
            foreach (var regionData in regions)
            {
                var index = world.Regions.FindIndex(x => x.Id == regionData.Id);
                if (index < 0)
                {
                    world.AddRegion(regionData, _configuration);
                }
                else if (!MatchesLayout(world.Regions[index], regionData))
                {
                    world.OverwriteRegion(regionData, _configuration, index);
                }
            }

            var current = world.Regions.FirstOrDefault(x => x.Id == world.CurrentRegionId);
            var position = world.CurrentSegmentPosition;
            if (current == null || position == null || position.Ring >= current.Segments.Count ||
                position.Index >= current.Segments[position.Ring].Count)
            {
                world.CurrentRegionId = regions.First().Id;
                world.CurrentSegmentPosition = new SegmentPosition(0, 0);
            }
        }

        private static bool MatchesLayout(Region region, RegionData regionData)
        {
            var rings = GeographyConstants.GetRegionDimentions(regionData.WorldRegion).Rings;
            if (region.WorldRegion != regionData.WorldRegion || region.Segments.Count != rings.Length)
            {
                return false;
            }
            for (int ring = 0; ring < rings.Length; ring++)
            {
                if (region.Segments[ring].Count != rings[ring].Segments)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

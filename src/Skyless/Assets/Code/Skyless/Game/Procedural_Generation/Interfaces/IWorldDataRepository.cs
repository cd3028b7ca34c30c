/*
 * Read access to region and scene data, looked up by Region or SkylessScene, plus experience
 * amounts for each region.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
    public interface IWorldDataRepository
    {
	    RegionData[] GetAllRegions();
        RegionData GetRegion( Region region );
        SceneData GetScene( SkylessScene scene );

        /// <summary>
        /// Unlike the other lookups, this one takes and returns plain strings rather than data
        /// types.
        /// </summary>
        string GetRegionById( string regionId );

        int ReturnExplorationExpForRegion( Region region );
        int ReturnMajorLabelExpForRegion( Region region );
        int ReturnMinorLabelExpForRegion( Region region );
    }
}

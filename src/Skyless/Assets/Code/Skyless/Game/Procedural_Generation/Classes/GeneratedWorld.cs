/*
 * Holds a serializable generated map as a list of regions, plus the character's current region,
 * port, location name and segment position. Regions are added or replaced from RegionData, and
 * each is built with the configuration. A position update stores the segment's region id and
 * position and marks the segment discovered. Lookups find the region by id, then index its
 * Segments by ring and then by index. Geometry helpers test whether a point falls inside a
 * circular sector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Config;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class GeneratedWorld
    {
        public GeneratedWorld()
        {
            Regions = new List<Region>();
        }

        public List<Region> Regions;

        public string CurrentRegionId;
        public string CurrentPortId;
        public string LocationName;

        //Character details
        public SegmentPosition CurrentSegmentPosition;

        public bool AreClockwise(Vector2 v1, Vector2 v2)
        {
            // Takes the negated 2D cross product, which is positive when v2 lies clockwise from
            // v1. For example, (1,0) and (0,-1) give 1, true, while (1,0) and (0,1) give -1,
            // false. Collinear vectors give 0, false.
            return (-v1.x * v2.y + v1.y * v2.x) > 0;
        }

        public bool IsWithinRadius(Vector2 v, int radius)
        {
            // Compares squared lengths, so a point exactly on the circle counts as inside.
            return (v.x * v.x + v.y * v.y) <= Math.Pow(radius,2);
        }

        public Region AddRegion(RegionData region, IConfiguration configuration)
        {
            var newRegion = new Region(region, configuration);
            Regions.Add(newRegion);
            return newRegion;
        }

        public void OverwriteRegion(RegionData region, IConfiguration configuration, int index)
        {
            var newRegion = new Region(region, configuration);
            // The index must already exist in Regions, or the List indexer throws.
            Regions[index] = newRegion;
        }

        public bool IsInsideSector(Vector2 point, Vector2 center, Vector2 sectorStart, Vector2 sectorEnd, int radius)
        {
            var relPoint = point - center;

            // Relative to the center, the point must be on or counterclockwise of the start edge,
            // clockwise of the end edge, and within the radius.
            return !AreClockwise(sectorStart, relPoint) &&
                   AreClockwise(sectorEnd, relPoint) &&
                   IsWithinRadius(relPoint, radius);
        }

        public void UpdateCharacterPosition(Segment segment)
        {
            CurrentRegionId = segment.ParentRegion.Id;
            CurrentSegmentPosition = segment.Position;
            segment.Discovered = true;

        }


        public Region GetCurrentRegion()
        {
            try
            {
                // Returns null when no id matches. Only an exception during the search, such as a
                // region whose Id is null, becomes the generic error.
                return Regions.FirstOrDefault(x => x.Id.Equals(CurrentRegionId));
            }
            catch (Exception)
            {
                throw new Exception("Could not find the corresponding region!");
            }
        }

        private Region GetRegionById(string id)
        {
            // Also moves CurrentRegionId to the given id, so later GetCurrentRegion calls return
            // this region.
            CurrentRegionId = id;
            return GetCurrentRegion();
        }

        public Segment GetCurrentSegment()
        {
            var region = GetCurrentRegion();

            // Segments is indexed first by ring, then by position within that ring.
            return region.Segments[CurrentSegmentPosition.Ring][CurrentSegmentPosition.Index];
        }

        public Segment GetCharactersSavedSegment(string regionId, SegmentPosition charSegment)
        {
            // This lookup changes CurrentRegionId as a side effect but leaves
            // CurrentSegmentPosition unchanged.
            var region = GetRegionById(regionId);


            return   region.Segments[charSegment.Ring][charSegment.Index];
            
        }
    }
}

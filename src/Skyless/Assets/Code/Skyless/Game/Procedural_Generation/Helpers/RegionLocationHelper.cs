using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers
{
    /// <summary>
    /// Maps world positions onto a region's rings and segments. Segment i of a ring is centred on
    /// the bearing i * arc, measured clockwise from north around the region's centre.
    /// </summary>
    public static class RegionLocationHelper
    {
        private const int SamplesAroundPoint = 16;

        /// <summary>
        /// The region whose disc holds the point; outside every disc, the one whose edge is
        /// nearest.
        /// </summary>
        public static RegionData GetRegion(Vector2 pos, RegionData[] regions)
        {
            RegionData nearest = null;
            var nearestDistance = float.MaxValue;
            foreach (var region in regions)
            {
                var distance = (pos - region.Position).magnitude - region.Radius;
                if (distance <= 0)
                {
                    return region;
                }
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearest = region;
                }
            }
            return nearest;
        }

        /// <summary>
        /// The segment under the point. Beyond the last ring the point counts as in the last ring,
        /// so the result always names a segment of the region.
        /// </summary>
        public static SegmentPosition GetOccupiedSegment(Vector2 pos, RegionData regionData)
        {
            var rings = GeographyConstants.GetRegionDimentions(regionData.WorldRegion).Rings;
            var relative = pos - regionData.Position;
            var distance = relative.magnitude;

            var ring = rings.Length - 1;
            for (int i = 0; i < rings.Length; i++)
            {
                if (distance <= rings[i].Radius)
                {
                    ring = i;
                    break;
                }
            }

            var count = rings[ring].Segments;
            if (count <= 1)
            {
                return new SegmentPosition(ring, 0);
            }

            var arc = GeographyConstants.GetSegmentArc(regionData.WorldRegion, ring);
            var index = Mathf.RoundToInt(Bearing(relative) / arc) % count;
            return new SegmentPosition(ring, index);
        }

        /// <summary>
        /// The segment under the point and every segment within the given distance of it, found by
        /// sampling a circle of that radius and the points halfway to it.
        /// </summary>
        public static IEnumerable<SegmentPosition> GetOccupiedSegments(Vector2 pos, RegionData regionData, int distance)
        {
            var found = new List<SegmentPosition> { GetOccupiedSegment(pos, regionData) };
            for (int i = 0; i < SamplesAroundPoint; i++)
            {
                var angle = i * Mathf.PI * 2 / SamplesAroundPoint;
                var direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
                foreach (var reach in new[] { distance * 0.5f, distance })
                {
                    var position = GetOccupiedSegment(pos + direction * reach, regionData);
                    if (!found.Contains(position))
                    {
                        found.Add(position);
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// The other segments of the same ring on either side, and the segments of the rings
        /// inside and outside whose arcs overlap this one's.
        /// </summary>
        public static IEnumerable<SegmentPosition> GetNeighbours(SegmentPosition position, RegionData regionData)
        {
            var rings = GeographyConstants.GetRegionDimentions(regionData.WorldRegion).Rings;
            var neighbours = new List<SegmentPosition>();

            var count = rings[position.Ring].Segments;
            if (count > 1)
            {
                AddOnce(neighbours, new SegmentPosition(position.Ring, (position.Index + 1) % count), position);
                AddOnce(neighbours, new SegmentPosition(position.Ring, (position.Index + count - 1) % count), position);
            }

            foreach (var otherRing in new[] { position.Ring - 1, position.Ring + 1 })
            {
                if (otherRing < 0 || otherRing >= rings.Length)
                {
                    continue;
                }
                for (int index = 0; index < rings[otherRing].Segments; index++)
                {
                    var other = new SegmentPosition(otherRing, index);
                    if (ArcsOverlap(position, other, regionData))
                    {
                        AddOnce(neighbours, other, position);
                    }
                }
            }
            return neighbours;
        }

        /// <summary>
        /// Clockwise angle from north in [0, 360): (1, 0) gives 90.
        /// </summary>
        public static float Bearing(Vector2 relative)
        {
            var bearing = Mathf.Atan2(relative.x, relative.y) * Mathf.Rad2Deg;
            return bearing < 0 ? bearing + 360f : bearing;
        }

        private static bool ArcsOverlap(SegmentPosition a, SegmentPosition b, RegionData regionData)
        {
            var arcA = GeographyConstants.GetSegmentArc(regionData.WorldRegion, a.Ring);
            var arcB = GeographyConstants.GetSegmentArc(regionData.WorldRegion, b.Ring);
            if (arcA >= 360f || arcB >= 360f)
            {
                return true;
            }
            var difference = Mathf.Abs(Mathf.DeltaAngle(a.Index * arcA, b.Index * arcB));
            return difference < (arcA + arcB) / 2f;
        }

        private static void AddOnce(List<SegmentPosition> list, SegmentPosition position, SegmentPosition self)
        {
            if (!position.Equals(self) && !list.Contains(position))
            {
                list.Add(position);
            }
        }
    }
}

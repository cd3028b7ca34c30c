/*
 * Describes each world region's layout as concentric rings, each with an outer radius and a
 * segment count, and answers geometry questions about them. Every helper first maps a WorldRegion
 * to one of four static RegionDimensions through GetRegionDimentions, then indexes that region's
 * Rings array by ring number. Ring 0 is the innermost disc, and ring i spans from ring i-1's
 * radius out to its own.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    public class RegionDimensions
    {
        /// <summary>
        /// Rings specify the outer radius of a belt, and how many segments that belt is divided into.
        /// </summary>
        public RingDimensions[] Rings;

        public class RingDimensions
        {
            public float Radius;
            public int Segments;

            public RingDimensions(float radius, int segments)
            {
                this.Radius = radius;
                this.Segments = segments;
            }
        }
    }

    public static class GeographyConstants
    {
        private const float FullCircle = 360;

        /// <summary>
        /// Start rotation causes segments to be drawn clockwise starting North.
        /// </summary>
        public const float SegmentRotStart = FullCircle / 4;

        /// <summary>
        /// Reach is a 6400-radius disc, then a 3-segment belt out to 19200 and a 5-segment belt out
        /// to 32000. These static fields are mutable and handed out by reference, so a change to
        /// one alters every later lookup of that region.
        /// </summary>
        public static RegionDimensions Reach = new RegionDimensions
        {
            Rings = new RegionDimensions.RingDimensions[]
            {
                new RegionDimensions.RingDimensions(6400, 1),
                new RegionDimensions.RingDimensions(19200, 3),
                new RegionDimensions.RingDimensions(32000, 5)
            }
        };

        public static RegionDimensions Albion = new RegionDimensions
        {
            Rings = new RegionDimensions.RingDimensions[]
                                                          {
                new RegionDimensions.RingDimensions(6400, 1),
                new RegionDimensions.RingDimensions(19200, 3),
                new RegionDimensions.RingDimensions(32000, 5)
                                                          }
        };

        public static RegionDimensions Eleutheria = new RegionDimensions
        {
            Rings = new RegionDimensions.RingDimensions[]
                                                          {
                new RegionDimensions.RingDimensions(6400,  1),
                new RegionDimensions.RingDimensions(25600, 4),
                                                          }
        };

        public static RegionDimensions BlueKingdom = new RegionDimensions
        {
            Rings = new RegionDimensions.RingDimensions[]
                                                          {
                new RegionDimensions.RingDimensions(8000,  1),
                new RegionDimensions.RingDimensions(25000, 4),
                                                          }
        };

        /// <summary>
        /// A region without a case returns null, and each helper below then throws
        /// NullReferenceException when it reads d.Rings. A ring index outside the array throws
        /// IndexOutOfRangeException before the element null check is reached.
        /// </summary>
        public static RegionDimensions GetRegionDimentions(WorldRegion region)
        {
            switch (region)
            {
                case WorldRegion.Reach:         return Reach;
                case WorldRegion.Albion:        return Albion;
                case WorldRegion.Eleutheria:    return Eleutheria;
                case WorldRegion.BlueKingdom:   return BlueKingdom;
                
                default: return null;
            }
        }

        /// <summary>
        /// Returns ring indices rather than radii: Reach gives {0, 1, 2} and Eleutheria gives {0,
        /// 1}.
        /// </summary>
        public static int[] GetRings(WorldRegion region)
        {
            RegionDimensions d = GetRegionDimentions(region);

            int[] rings = new int[d.Rings.Count()];

            for (int i = 0; i < d.Rings.Count(); i++) { rings[i] = i; }
            return rings;
        }

        /// <summary>
        /// Gets the outer radius of specified ring in the specified region.
        /// </summary>
        public static float GetRingRadius(WorldRegion region, int ring)
        {
            RegionDimensions d = GetRegionDimentions(region);

            var r = d.Rings[ring];
            if (r == null) { return 0; }

            return r.Radius;
        }

        /// <summary>
        /// A point passes when its length is at most the ring radius minus padding. For rings above
        /// 0, it must also be at least the inner ring's radius plus padding and lie within half the
        /// segment arc, less paddingAngle, of Vector2.up. Example: Reach ring 1 with padding 100
        /// and paddingAngle 10 accepts lengths from 6500 to 19100 and angles up to 120/2 - 10 = 50
        /// degrees.
        /// </summary>
        public static bool IsPointInRing(WorldRegion region, int ring, float padding, float paddingAngle, Vector2 pos)
        {
            RegionDimensions d = GetRegionDimentions(region);

            var r = d.Rings[ring];
            if (r == null) { return false; }

            if (r.Radius - padding < pos.magnitude) { return false; }

            if (ring > 0)
            {
                if (d.Rings[ring - 1].Radius + padding > pos.magnitude) { return false; }

                // Vector2.Angle is unsigned (0 to 180), so the accepted wedge is symmetric about
                // north.
                if (Vector2.Angle(Vector2.up, pos) > GetSegmentArc(region, ring) / 2 - paddingAngle) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Returns degrees per segment: Reach ring 2 gives 360 / 5 = 72, and a one-segment ring
        /// gives the full 360.
        /// </summary>
        public static float GetSegmentArc(WorldRegion region, int ring)
        {
            RegionDimensions d = GetRegionDimentions(region);

            var r = d.Rings[ring];
            if (r == null) { return 0; }

            var numSegments = r.Segments;

            if (numSegments == 1) { return FullCircle; }

            return FullCircle / numSegments;
        }
    }
}

/*
 * Builds a region's grid of segments: one list per ring, ring 0 first, each sized by the ring's
 * segment count from GeographyConstants for the region's WorldRegion. Each segment points back at
 * the region. SegmentList walks rings in order and each ring's indices in order, and
 * GetOutermostSegments gives the last ring. After deserialization, RestoreParents relinks each
 * segment to the region and each segment's scene to its segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// A region of a generated world: its rings of segments, laid out as GeographyConstants gives
    /// for its WorldRegion (Segments[ring][index]).
    /// </summary>
    [Serializable]
    public class Region
    {
        public string Id;
        public WorldRegion WorldRegion;
        public List<List<Segment>> Segments;

        public Region()
        {
            Segments = new List<List<Segment>>();
        }

        public Region(RegionData regionData, IConfiguration configuration)
        {
            Id = regionData.Id;
            WorldRegion = regionData.WorldRegion;
            Segments = new List<List<Segment>>();

            var dimensions = GeographyConstants.GetRegionDimentions(WorldRegion);
            for (int ring = 0; ring < dimensions.Rings.Length; ring++)
            {
                var segments = new List<Segment>();
                for (int index = 0; index < dimensions.Rings[ring].Segments; index++)
                {
                    // The SegmentPosition repeats the list indices, so a segment knows its place
                    // without searching the rings.
                    segments.Add(new Segment(this, new SegmentPosition(ring, index)));
                }
                Segments.Add(segments);
            }
        }

        public IEnumerable<Segment> SegmentList()
        {
            return Segments.SelectMany(x => x);
        }

        public IEnumerable<Segment> GetOutermostSegments()
        {
            // With no rings, as after the parameterless constructor, this yields nothing instead
            // of indexing at -1.
            return Segments.Count == 0 ? Enumerable.Empty<Segment>() : Segments[Segments.Count - 1];
        }

        /// <summary>
        /// Back references are not saved, so they are set again once a save is read.
        /// </summary>
        [OnDeserialized]
        private void RestoreParents(StreamingContext context)
        {
            foreach (var segment in SegmentList())
            {
                segment.ParentRegion = this;
                if (segment.SkylessScene != null)
                {
                    segment.SkylessScene.ParentSegment = segment;
                }
            }
        }
    }
}

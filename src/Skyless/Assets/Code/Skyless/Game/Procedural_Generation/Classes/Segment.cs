using System;
using Newtonsoft.Json;
using Skyless.Assets.Code.Skyless.Game.Config;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    /// <summary>
    /// One piece of a region's ring. It holds at most one scene; once discovered it keeps that
    /// scene when the region is generated again.
    /// </summary>
    [Serializable]
    public class Segment
    {
        public SegmentPosition Position;
        public bool Discovered;
        public SkylessScene SkylessScene;

        /// <summary>
        /// Not saved (it would loop back through the region); Region restores it after loading.
        /// </summary>
        [NonSerialized, JsonIgnore]
        public Region ParentRegion;

        public Segment()
        {
        }

        public Segment(Region parentRegion, SegmentPosition position)
        {
            ParentRegion = parentRegion;
            Position = position;
        }

        public void AddScene(SkylessScene scene)
        {
            SkylessScene = scene;
            scene.ParentSegment = this;
        }

        /// <summary>
        /// Drops the scene of a segment that is not discovered yet; a discovered segment keeps it.
        /// </summary>
        public void Clear()
        {
            if (!Discovered)
            {
                SkylessScene = null;
            }
        }

        /// <summary>
        /// Bearing of the segment's centre in degrees, clockwise from north: index times the
        /// ring's arc. Ring 0 is a whole disc and faces north.
        /// </summary>
        public float GetRotation()
        {
            if (Position.Ring == 0)
            {
                return 0f;
            }
            return Position.Index * GeographyConstants.GetSegmentArc(ParentRegion.WorldRegion, Position.Ring);
        }
    }
}

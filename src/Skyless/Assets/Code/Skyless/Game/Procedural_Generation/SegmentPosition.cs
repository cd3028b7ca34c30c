using System;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    /// <summary>
    /// Where a segment sits in its region: the ring (0 is the centre disc) and its index within the
    /// ring, counted clockwise from north. Two positions are equal when ring and index match.
    /// </summary>
    [Serializable]
    public class SegmentPosition
    {
        public int Ring;
        public int Index;

        public SegmentPosition()
        {
        }

        public SegmentPosition(int ring, int index)
        {
            Ring = ring;
            Index = index;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SegmentPosition;
            return other != null && other.Ring == Ring && other.Index == Index;
        }

        /// <summary>
        /// Distinct for every position of a region (no ring holds a thousand segments), so it can
        /// key a segment's node graph.
        /// </summary>
        public override int GetHashCode()
        {
            return Ring * 1000 + Index;
        }

        public override string ToString()
        {
            return "(" + Ring + ", " + Index + ")";
        }
    }
}

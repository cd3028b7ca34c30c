/*
 * Treats two segment positions as equal when both are null or when their Ring and Index match,
 * regardless of reference identity.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Helpers;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    internal class SegmentPositionComparer : IEqualityComparer<SegmentPosition>
    {
        public bool Equals(SegmentPosition b1, SegmentPosition b2)
        {
            if (b2 == null && b1 == null)
                return true;
            if (b1 == null | b2 == null)
                return false;
            if (b1.Ring == b2.Ring && b1.Index == b2.Index)
                return true;
            return false;
        }

        public int GetHashCode(SegmentPosition bx)
        {
            // Equal positions always hash alike: Ring 1 with Index 2 hashes from 1 ^ 2 = 3.
            return (bx.Ring ^ bx.Index).GetHashCode();
        }
    }
}

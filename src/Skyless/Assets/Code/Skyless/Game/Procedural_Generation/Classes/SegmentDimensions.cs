/*
 * Holds integer start and end bounds for a segment's radius and for its length.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    public class SegmentDimensions
    {
        public int RadiusStart;
        public int RadiusEnd;
        public int LengthStart;
        public int LengthEnd;
     
    }
}

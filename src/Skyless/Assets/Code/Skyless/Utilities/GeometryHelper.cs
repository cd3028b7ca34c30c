/*
 * Gives the angle of a point around an origin in degrees, counterclockwise from the positive x
 * axis, in the range 0 to 360; assigning the difference to a Vector2 drops z.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
    public static class GeometryHelper
    {
        public static float CalculateAngleFromOrigin(Vector3 pos, Vector3 origin)
        {
            Vector2 dir = pos - origin;

            float ang = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

            // Atan2 returns -180 to 180: a point straight below the origin gives -90, which is
            // shifted to 270.
            if (ang < 0)
            {
                ang += 360;
            }

            return ang;
        }
    }
}

/*
 * A float pair compared by exact component equality, so it can serve as a key in hashed
 * collections.
 */
using System;

namespace csDelaunay
{
    /// <summary>
    /// A 2D point of floats, compared by value.
    /// </summary>
    public struct Vector2f : IEquatable<Vector2f>
    {
        public float x;
        public float y;

        public Vector2f(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(Vector2f other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2f && Equals((Vector2f)obj);
        }

        public override int GetHashCode()
        {
            // Shifting y's hash before the XOR keeps (a, b) and (b, a) from always colliding, as a
            // plain x ^ y would.
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }
    }
}

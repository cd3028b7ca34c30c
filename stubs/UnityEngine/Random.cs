// Stand-in for the Unity engine (UnityEngine.Random): a seeded xorshift128 generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint x, y, z, w;

        static Random() { InitState(Environment.TickCount); }

        /// <summary>Seeds the generator: the same seed gives the same sequence.</summary>
        public static void InitState(int seed)
        {
            x = (uint)seed; y = x * 1812433253u + 1; z = y * 1812433253u + 1; w = z * 1812433253u + 1;
            if ((x | y | z | w) == 0) w = 1;
        }

        static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y; y = z; z = w;
            return w = w ^ (w >> 19) ^ t ^ (t >> 8);
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int in [min, max): the maximum is left out (if min == max, min).</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max < min) return min - (int)(Next() % (uint)(min - max));
            return min + (int)(Next() % (uint)(max - min));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float zc = Range(-1f, 1f), angle = value * 2f * Mathf.PI, r = Mathf.Sqrt(1f - zc * zc);
                return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, zc);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
    }
}

// Stand-in for UnityEngine's Random: a seedable global random source (backed by System.Random).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        /// <summary>A float in [0, 1].</summary>
        public static float value => (float)s_Rng.NextDouble();

        /// <summary>A float between min and max, both inclusive.</summary>
        public static float Range(float min, float max) => min + value * (max - min);

        /// <summary>An int in [min, max); min when max == min; in (max, min] when max &lt; min, as in Unity.</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return s_Rng.Next(min, max);
            }
            if (min > max)
            {
                return (int)(min - s_Rng.NextInt64(0L, (long)min - max));
            }
            return min;
        }

        /// <summary>A point uniformly distributed in the unit disc.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double radius = Math.Sqrt(s_Rng.NextDouble());
                double angle = s_Rng.NextDouble() * 2.0 * Math.PI;
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}

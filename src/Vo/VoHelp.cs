using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Vo
{
    /// <summary>
    /// General helpers: random picks and shuffles (through UnityEngine.Random, so a seeded run
    /// repeats), wrapping, easing and colours.
    /// </summary>
    public static class VoHelp
    {
        /// <summary>
        /// One element at random; throws InvalidOperationException when there is none.
        /// </summary>
        public static T PickRandom<T>(this IEnumerable<T> items)
        {
            T[] all = items.ToArray();
            if (all.Length == 0) throw new InvalidOperationException("PickRandom needs at least one element");
            return all[Random.Range(0, all.Length)];
        }

        /// <summary>
        /// One element at random among those that pass the filter; throws when none does.
        /// </summary>
        public static T PickRandom<T>(this IEnumerable<T> items, Func<T, bool> filter)
        {
            return items.Where(filter).PickRandom();
        }

        public static T PickRandomFromArray<T>(T[] items)
        {
            return items.PickRandom();
        }

        /// <summary>
        /// A shuffled copy; the list itself keeps its order.
        /// </summary>
        public static List<T> ShuffleList<T>(this List<T> items)
        {
            return new List<T>(Shuffled(items));
        }

        /// <summary>
        /// A shuffled copy; the array itself keeps its order.
        /// </summary>
        public static T[] ShuffleList<T>(this T[] items)
        {
            return Shuffled(items);
        }

        private static T[] Shuffled<T>(IEnumerable<T> items)
        {
            T[] result = items.ToArray();
            for (int i = result.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (result[i], result[j]) = (result[j], result[i]);
            }
            return result;
        }

        /// <summary>
        /// Wraps value into [min, maxExclusive): with 0 and 4, 5 gives 1 and -1 gives 3.
        /// </summary>
        public static int Wrap(this int value, int min, int maxExclusive)
        {
            int range = maxExclusive - min;
            return ((value - min) % range + range) % range + min;
        }

        /// <summary>
        /// Wraps an index into [0, count), so count gives 0.
        /// </summary>
        public static int WrapCount(this int index, int count)
        {
            return index.Wrap(0, count);
        }

        /// <summary>
        /// Wraps degrees into (-180, 180].
        /// </summary>
        public static float WrapAngle(this float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            else if (angle <= -180f) angle += 360f;
            return angle;
        }

        /// <summary>
        /// Eases t in [0, 1] in: slow start, fast end.
        /// </summary>
        public static float SmoothIn(this float t)
        {
            return t * t;
        }

        /// <summary>
        /// Eases t in [0, 1] out: fast start, slow end.
        /// </summary>
        public static float SmoothOut(float t)
        {
            return 1f - (1f - t) * (1f - t);
        }

        /// <summary>
        /// Eases t in [0, 1] out with a spring: it overshoots 1, swings back and settles at 1.
        /// </summary>
        public static float SmoothOutElastic(this float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
        }

        /// <summary>
        /// Lerp without clamping t, so eases that overshoot carry through.
        /// </summary>
        public static float FreeLerp(this float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        /// <summary>
        /// Per axis, where value lies between min (0) and max (1).
        /// </summary>
        public static Vector2 Delerp(Vector2 min, Vector2 max, Vector2 value)
        {
            return new Vector2(Mathf.InverseLerp(min.x, max.x, value.x), Mathf.InverseLerp(min.y, max.y, value.y));
        }

        public static bool IsClose(Vector2 a, Vector2 b, float distance)
        {
            return (a - b).sqrMagnitude <= distance * distance;
        }

        /// <summary>
        /// The colour with its alpha scaled by alpha.
        /// </summary>
        public static Color Alpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, color.a * alpha);
        }

        /// <summary>
        /// The colour with its alpha set to alpha.
        /// </summary>
        public static Color HardAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        /// <summary>
        /// Hex digits for a rich-text colour tag, without the '#': RRGGBB for an opaque colour,
        /// RRGGBBAA otherwise.
        /// </summary>
        public static string ColorToHex(Color color)
        {
            string hex = Byte(color.r) + Byte(color.g) + Byte(color.b);
            return color.a >= 1f ? hex : hex + Byte(color.a);
        }

        private static string Byte(float channel)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");
        }
    }
}

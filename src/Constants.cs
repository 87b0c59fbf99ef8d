/*
 * Fixed tuning numbers for arena layout and the grind angle, exposed as static readonly floats.
 */
using UnityEngine;

namespace BeastBreaker
{
    public static class Constants
    {
        public static readonly float ARENA_ASPECT_RATIO = 1.25f;
        public static readonly float ARENA_CENTER_RATIO = 0.5f;
        public static readonly float MAX_GRIND_ANGLE = 30f;
    }
}

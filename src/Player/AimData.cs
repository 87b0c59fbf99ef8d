/*
 * Holds one aimed path: its endpoints and directions, width, bounce and leftover distance, the
 * area effect and ability to preview.
 */
using UnityEngine;
using BeastBreaker.Player.Ability;

namespace BeastBreaker.Player
{
    public class AimData
    {
        public Vector2 start;
        public Vector2 end;
        public Vector2 startDir;
        public Vector2 endDir;
        public float radius;
        public bool doesBounce;

        public float remainingDist;

        public AoeData aoeData;
        public bool isSolid;

        public PlayerAbility ability;

        /// <summary>
        /// False when start equals end, meaning the aim has no movement.
        /// </summary>
        public bool hasMovement => start != end;
    }
}

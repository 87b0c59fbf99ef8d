/*
 * Component for a ball whose collider and graphic stay off until its movement is resolved.
 * SetMoveDistance turns a step count into a world distance and stretches a line-shaped warning
 * zone to match. ResolveMovement then shows the ball and starts a coroutine. Overlap evaluation
 * tests each candidate entity supplied by the warning zone against the circle collider's radius
 * and signals entities that newly enter.
 */
using System.Collections;
using System.Collections.Generic;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Tiles;
using UnityEngine;
using Vo;

namespace BeastBreaker
{
    public class DamageBallInstance : MonoBehaviour
    {
        public BeastAttack warningZone;

        [Header("Tweaks")]
        public int maxSteps = 100;

        public Entity entity { get; private set; }
        public CircleCollider2D circleCollider;
        public GameObject graphicObject;
        public List<Entity> overlappingEntities { get; private set; }

        private float moveDistance = 0;

        /// <summary>
        /// Upper travel length in world units. With the default 100 steps and a stepSize of 100,
        /// this is 10000.
        /// </summary>
        private float maxMoveDistance => maxSteps * GameSettings.I.stepSize;

        private void Awake()
        {
            entity = GetComponent<Entity>();
            overlappingEntities = new List<Entity>();
        }

        private void OnEnable()
        {
            // Every enable starts with the collider and graphic off. Only EnableBall, reached
            // through ResolveMovement, turns them back on.
            DisableBall();
        }

        private void OnDisable()
        {
            overlappingEntities.Clear();
        }

        private void EvaluateAllOverlappingEntities()
        {
            var updatedList = new List<Entity>();
            var allEntities = warningZone.GetAllPossibleEntities();

            foreach (var e in allEntities)
            {
                // Only each entity's transform position is tested, so an entity counts as inside
                // only when its pivot lies within the radius. The radius is the collider's local
                // value, without transform scale.
                if (VoHelp2D.IsPointInCircle(
                        e.transform.position,
                        transform.position,
                        circleCollider.radius))
                {
                    // OnEntityOverlap fires only for entities missing from the previous list, so
                    // an entity is signalled once until it leaves and comes back.
                    if (!overlappingEntities.Contains(e)) OnEntityOverlap(e);
                    updatedList.Add(e);
                }
            }

            // Replacing the list drops entities that have left, without any exit notification.
            overlappingEntities = updatedList;
        }

        public void SetMoveDistance(int steps)
        {
            // Example: 3 steps at a stepSize of 100 gives 300 world units, which becomes the
            // warning line's length. The warning zone's GameObject must carry a TileShape_Line.
            moveDistance = steps * GameSettings.I.stepSize;
            warningZone.GetComponent<TileShape_Line>().length = moveDistance;
            warningZone.RefreshShape();
        }

        public void ResolveMovement()
        {
            // The ball is shown before the coroutine starts, so it is visible from this frame
            // onward.
            EnableBall();

            StartCoroutine(ResolveMovementCo());
        }

        public void DisableBall()
        {
            circleCollider.enabled = false;
            graphicObject.SetActive(false);
        }

        public void EnableBall()
        {
            circleCollider.enabled = true;
            graphicObject.SetActive(true);
        }
        

        private void OnEntityOverlap(Entity entity)
        {
        }

        private IEnumerator ResolveMovementCo()
        {
            yield return null;
        }
    }
}

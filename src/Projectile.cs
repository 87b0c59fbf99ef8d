/*
 * Moves a circular body through a 2D physics world in whole steps, after first previewing the
 * shot. Aim circle-casts the requested direction to store and show one bounce, and Shoot needs
 * that stored aim, clears it, then moves the body frame by frame until the step budget runs out.
 * Each pass circle-casts against a bounce mask and a separate damage mask, then grinds along or
 * bounces off solid hits, or passes through damage-layer entities and records them. Distance
 * travelled is turned into counted steps, and each frame's impacts are then reported to listeners
 * and hit entities. Death or Stop end the move by zeroing the step budget.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player;
using BeastBreaker.Records;
using UnityAsync;
using UnityEngine;
using Vo;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Resources;
using Avatar = BeastBreaker.Player.Avatar;
using PlayerAbility = BeastBreaker.Player.Ability.PlayerAbility;

namespace BeastBreaker
{
    [RequireComponent(typeof(Entity))]
    public class Projectile : MonoBehaviour
    {
        /// <summary>
        /// Distance along the surface normal that the body is pushed off a hit point, in both the
        /// aim preview and real bounces, so the next cast does not start touching the same surface.
        /// </summary>
        public const float kRaycastFudge = 1.0f;

        /// <summary>
        /// Filled in OnEnable and emptied in OnDisable, so it holds only enabled projectiles.
        /// </summary>
        public static List<Projectile> allProjectiles = new List<Projectile>();

        [Serializable]
        public class ShootModifications
        {
            /// <summary>
            /// Added to the angle from VoHelp2D.GetAngle before the aim direction is rebuilt, so it
            /// uses that helper's angle units.
            /// </summary>
            public float angleOffset;
            /// <summary>
            /// Seconds Shoot waits after clearing the aim and before movement starts.
            /// </summary>
            public float delay;
            public int shotIndex;
        }


        [Header("Gameplay")]
        public int startRadius = 50;

        [Header("Behaviour")]
        public ShootModifications shootModifications;
        public AimView aimViewPrefab;
        private AimData aimData;

        [Header("Visuals")]
        public bool rotateTransform = true;
        [SortingLayerAttribute] public string defaultSortingLayer = "Avatar";

        [Header("Movement")]
        public float minSpeed = 100;
        public float maxSpeed = 50000;
        /// <summary>
        /// Assigned to movePerSecond when a shot starts, but the distance covered each frame comes
        /// from the speed resource.
        /// </summary>
        public float startSpeed = 5000;
        public float accelSpeed = 10000;
        public float decelRatio = 1.0f;
        public float decelDist = 500;
        /// <summary>
        /// Assigned to movePerSecond after any impact that is a bounce or a grind.
        /// </summary>
        public float bounceSpeed = 5000;

        /// <summary>
        /// Seconds Shoot waits after completing the path and before the end-of-move area effect and
        /// onEndMove.
        /// </summary>
        public float postMovePause = 0.2f;


        /// <summary>
        /// Shoot and the aim methods await these hooks, so movement holds until each returned task
        /// finishes, while onAoeSpawn and onAoeOverlap are invoked without awaiting.
        /// </summary>
        public AsyncCallback onStartMove = new AsyncCallback();
        public AsyncCallback<MovePath> onUpdate = new AsyncCallback<MovePath>();
        public AsyncCallback<Projectile, int, MovePath> onTakeStep = new AsyncCallback<Projectile, int, MovePath>();
        public AsyncCallback<Projectile, ImpactRecord, MovePath> onImpact = new AsyncCallback<Projectile, ImpactRecord, MovePath>();
        public AsyncCallback<Projectile, MovePath> onEndMove = new AsyncCallback<Projectile, MovePath>();
        public AsyncCallback<AimData> onAim = new AsyncCallback<AimData>();
        public AsyncCallback onStopAiming = new AsyncCallback();
        public AsyncCallback<Projectile, AreaOfEffect> onAoeSpawn = new AsyncCallback<Projectile, AreaOfEffect>();
        public AsyncCallback<Projectile, List<Entity>> onAoeOverlap = new AsyncCallback<Projectile, List<Entity>>();


        public Entity entity { get; private set; }
        public Entity shooter { get; private set; }

        public Avatar avatar { get; private set; }
        public bool isAvatar => avatar != null;

        /// <summary>
        /// Shoot casts this with (int) and multiplies by the step size to get distance per scaled
        /// second.
        /// </summary>
        public Resource speed { get; private set; }
        public Resource radius { get; private set; }

        public CollisionValue collision { get; private set; }
        public AimView aimView { get; private set; }

        public float movePerSecond { get; private set; }
        public Vector2 moveDir { get; set; }
        public int stepsMoved { get; private set; }
        public float distanceMoved { get; private set; }
        public float goalDistance { get; private set; }
        public MovePath movePath { get; private set; }
        
        public bool isAiming => aimData != null;
        public Vector2 aimTargetPos => isAiming ? aimData.end : (Vector2)transform.position;
        public AoeData aoeData { get; set; } // aoe aim data from shoot ability
        /// <summary>
        /// Step budget. Aim uses it for the preview length, Shoot loops while it is positive and
        /// takes one off per step, and OnDie and Stop set it to zero.
        /// </summary>
        public int stepsRemaining { get; set;}

        /// <summary>
        /// Runs before OnEnable, which needs entity to subscribe to onDie.
        /// </summary>
        void Awake()
        {
            entity = GetComponent<Entity>();
            avatar = GetComponent<Avatar>();
            radius = new Resource(startRadius);
            speed = new Resource(0);
            collision = new CollisionValue();
            // The base modifier supplies the layer mask that bounce casts and the aim preview use.
            collision.AddModifier(GameSettings.I.baseCollision);
        }

        private void OnEnable()
        {
            allProjectiles.Add(this);
            entity.onDie += OnDie;
        }

        /// <summary>
        /// Unity does not await this method, so aim cleanup and onStopAiming finish after the
        /// disable has returned.
        /// </summary>
        private async void OnDisable()
        {
            allProjectiles.Remove(this);
            entity.onDie -= OnDie;
            await StopAiming();
        }

        private void OnDie(DeathRecord record)
        {
            // Zeroing the budget ends the Shoot loop at its next check rather than cancelling the
            // task, so path completion and onEndMove still run.
            stepsRemaining = 0;
        }

        public async Task Aim(Vector2 direction, PlayerAbility ability)
        {
            if (aimView == null)
                aimView = Instantiate(aimViewPrefab);

            // Preview length is the full remaining budget, e.g. 4 steps with a step size of 100
            // give a 400-unit cast.
            var distance = stepsRemaining * GameSettings.I.stepSize;

            // Applies angleOffset by converting the direction to an angle and back.
            float angle = VoHelp2D.GetAngle(direction);
            angle += shootModifications.angleOffset;
            direction = VoHelp2D.GetVector(angle, 1);

            aimData = new AimData
            {
                start = transform.position,
                startDir = direction
            };

            // Only the first surface is previewed, and remainingDist keeps what is left after it,
            // e.g. a hit at 150 of 400 leaves 250.
            var raycastHit = Raycast(direction, distance, collision.layerMask);
            if (raycastHit)
            {
                aimData.doesBounce = true;
                aimData.endDir = GameManager.BounceAndSnapVectorOffOfSurface(direction, raycastHit.normal);
                aimData.end = raycastHit.centroid + (raycastHit.normal * kRaycastFudge);
                aimData.remainingDist = distance - raycastHit.distance;
            }
            else
            {
                aimData.doesBounce = false;
                aimData.endDir = direction;
                aimData.end = aimData.start + (direction * distance);
                aimData.remainingDist = 0;
            }

            aimData.radius = radius.amount;
            aimData.aoeData = aoeData;
            aimData.ability = ability;
            aimView.ShowAim(aimData);
            await onAim.Invoke(aimData);
        }

        /// <summary>
        /// Can be called repeatedly, and onStopAiming fires only when an aim was actually stored.
        /// </summary>
        public async Task StopAiming()
        {
            if (aimView != null)
            {
                Destroy(aimView.gameObject);
                aimView = null;
            }
            
            if (aimData != null)
            {
                aimData = null;
                await onStopAiming.Invoke();
            }
        }

        /// <summary>
        /// Snaps distanceMoved back to the last whole step before setting the new budget, e.g. 3
        /// steps of 100 set it to 300 even after 340 travelled, so the step-counting loop restarts
        /// from a boundary.
        /// </summary>
        public void ResetStepsRemaining(int newRemaining)
        {
            distanceMoved = stepsMoved * GameSettings.I.stepSize;
            stepsRemaining = newRemaining;
        }

        public async Task Shoot(Entity shooter, float timeFactor = 1.0f)
        {
            // Shoot needs a prior Aim. An aim without movement is cleared and the shot ends with
            // no callbacks.
            if (aimData == null)
            {
                Debug.LogError("Trying to shoot without aiming first!");
                return;
            }

            if (!aimData.hasMovement)
            {
                await StopAiming();
                return;
            }

            this.shooter = shooter;

            // Read before StopAiming because that call clears aimData.
            var direction = aimData.startDir;

            await StopAiming();
            await Await.Seconds(shootModifications.delay).ConfigureAwait(this);

            // Total distance for this shot, computed from the budget after the delay, and used to
            // cap each frame's move.
            var goalDistance = stepsRemaining * GameSettings.I.stepSize;

            // start moving
            stepsMoved = 0;
            distanceMoved = 0;
            movePath = new MovePath(transform.position, direction);
            movePerSecond = startSpeed;
            moveDir = direction;

            // aoe
            AreaOfEffect aoeForCleanup = null;
            // A constant area effect is parented to the body so it follows the whole move, and it
            // is destroyed after the loop.
            if (aoeData != null && aoeData.behavior == AoeBehavior.Constant)
            {
                aoeForCleanup = Instantiate(aoeData.prefab);
                aoeForCleanup.transform.SetParent(transform);
                aoeForCleanup.transform.position = transform.position;
                aoeForCleanup.transform.up = moveDir;
                aoeForCleanup.onAddEntities += OnAoeOverlap;
            }

            if (rotateTransform)
                transform.right = moveDir;

            // hit tracking
            var overlapEntities = new List<Entity>();
            await onStartMove.Invoke();

            // Time multiplier that starts at secondsPerSecond times timeFactor and grows by
            // secondsSpeedUp times deltaTime each frame, so long shots speed up as they go.
            var secondsPerFrame = GameSettings.I.secondsPerSecond * timeFactor;
            while (stepsRemaining > 0)
            {
                secondsPerFrame += GameSettings.I.secondsSpeedUp * World.deltaTime;


                // move direct by step size
                var deltaTime = World.deltaTime * secondsPerFrame;
                var remainingDistance = goalDistance - distanceMoved;
                // E.g. speed 3, step 100 and scaled delta 0.02 give 6 units, but with 4 units left
                // the cap is 5. The extra unit lets the strict comparison in the step loop count
                // the final step.
                var maxMove = Mathf.Min(((int)speed * GameSettings.I.stepSize) * deltaTime, remainingDistance + 1.0f); // 1.0f is just a nudge to get the step calc right

                // this is all raycasting stuff
                float moveDistance = 0.0f;
                var impacts = new List<ImpactRecord>();
                int maxBounces = 25;
                // One frame may take several passes when it grinds, because a bounce sets maxMove
                // to zero and the loop runs at most 25 passes.
                while (maxMove > 0 && maxBounces-- > 0)
                {
                    // collision test
                    var startPos = transform.position;
                    var startDir = moveDir;

                    var hit = Raycast(moveDir, maxMove, collision.layerMask);
                    // Used only when the bounce cast finds nothing, so damage-layer colliders
                    // never stop or deflect the body.
                    var damageHit = Raycast(moveDir, maxMove, GameSettings.I.damageCollisionMask); // raycast agianst damage layer too, which isn't part of bounce and lets us counteract missing walls

                    if (hit)
                    {
                        // bounce
                        var hitEntity = hit.collider.GetComponent<Entity>();
                        var tile = hit.collider.GetComponent<Tile>();

                        var moveAmount = (hit.centroid - (Vector2)transform.position).magnitude;

                        // grinding
                        var surfaceDir = new Vector2(-hit.normal.y, hit.normal.x);

                        // Turns the tangent to point along the motion, so the approach angle is at
                        // most 90.
                        if (Vector2.Dot(moveDir, surfaceDir) < 0) surfaceDir *= -1;

                        // A grindable tile hit at a shallow enough angle makes the body slide
                        // along the surface and keep its leftover distance. Any other hit bounces
                        // it and ends the frame's movement.
                        bool isGrind = tile && tile.isGrindableSurface && Vector2.Angle(moveDir, surfaceDir) < Constants.MAX_GRIND_ANGLE;

                        var preImpactDir = moveDir;
                        var angleOfImpact = Vector2.Angle(moveDir, surfaceDir);


                        if (isGrind)
                        {
                            moveDistance += moveAmount;
                            maxMove -= moveAmount;
                            moveDir = surfaceDir * moveDir.magnitude;
                        }
                        else
                        {
                            moveDistance += moveAmount;
                            maxMove = 0;
                            moveDir = GameManager.BounceAndSnapVectorOffOfSurface(moveDir, hit.normal);
                        }

                        // Snapped to the hit centroid plus the fudge offset, whether it grinds or
                        // bounces.
                        transform.position = hit.centroid + (hit.normal * kRaycastFudge);
                        if (rotateTransform)
                            transform.right = moveDir;

                        var impactRecord = new ImpactRecord(this,
                            (Vector2)transform.position,
                            preImpactDir,
                            moveDir,
                            hit.normal,
                            1,
                            false,
                            isGrind);

                        // Arena-tagged colliders mark the impact so listeners can tell the arena
                        // from other surfaces.
                        var isArenaHit = hit.collider.CompareTag("Arena");
                        impactRecord.didHitArena = isArenaHit;

                        impactRecord.AddEntity(hitEntity);
                        impacts.Add(impactRecord);
                    }
                    else if (damageHit)
                    {
                        // straight line, hit likely caused by some enemies
                        var results = new RaycastHit2D[16];
                        ContactFilter2D contactFilter = new ContactFilter2D();
                        contactFilter.SetLayerMask(GameSettings.I.damageCollisionMask);

                        var onHitEntities = new List<Entity>();

                        // Raycast3somethings are too imprecise here, let's use circle cast
                        var existWall = false;
                        var hitCount = Physics2D.CircleCast(transform.position, radius.amount, moveDir, contactFilter, results, maxMove);
                        for (int hitIndex = 0; hitIndex < hitCount && hitIndex < 16; ++hitIndex)
                        {
                            var entityHit = results[hitIndex].collider.GetComponent<Entity>();
                            if (entityHit != null && onHitEntities.Contains(entityHit) == false)
                                onHitEntities.Add(entityHit);

                            if (results[hitIndex].collider.CompareTag("Arena"))
                            {
                                existWall = true;
                            }
                        }

                        // The body moves the full distance through damage-layer colliders.
                        transform.position += (Vector3)moveDir * maxMove;
                        moveDistance += maxMove;
                        maxMove = 0;

                        // There is no surface here, so the reversed move direction stands in as
                        // the normal.
                        var impactRecord = new ImpactRecord(this,
                            transform.position,
                            moveDir,
                            moveDir,
                            -moveDir,
                            hitCount,
                            true,
                            false);
                        
                        impactRecord.didHitArena = existWall;

                        // An entity linked to one touched in the previous pass is not hit again.
                        // The overlap set is replaced each damage pass and cleared on a free pass,
                        // so each continuous contact gives one hit.
                        var newEntities = new List<Entity>();
                        foreach (var entity in onHitEntities)
                        {
                            newEntities.Add(entity);

                            var alreadyHit = false;
                            foreach (var prevHit in overlapEntities)
                            {
                                if (Entity.IsLinked(prevHit, entity))
                                {
                                    alreadyHit = true;
                                    break;
                                }
                            }

                            if (alreadyHit == false)
                                impactRecord.AddEntity(entity);
                        }
                        overlapEntities = newEntities; // as long as we keep touching the entities already hit, we can interact with them again

                        // Kept only when at least one new entity was hit.
                        if (impactRecord.hitEntities.Count > 0)
                            impacts.Add(impactRecord);
                    }
                    else
                    {
                        // no wall or entities to bother with, this is the part that is useful to re-write for simulations
                        transform.position += (Vector3)moveDir * maxMove;
                        moveDistance += maxMove;
                        maxMove = 0;

                        if (overlapEntities.Count > 0)
                        {
                            overlapEntities.Clear();
                        }
                    }

                    // after all the position & snap & bounce report
                    var newPos = transform.position;
                    var newDir = moveDir;

                    // E.g. step 100, distanceMoved 250 and a 180-unit pass cross 300 and 400. That
                    // gives two steps, distanceMoved 400 and remaining 30, and then 430 after the
                    // loop.
                    var totalMoveDist = (newPos - startPos).magnitude;
                    var remaining = totalMoveDist;
                    
                    while (((stepsMoved + 1) * GameSettings.I.stepSize) < distanceMoved + remaining)
                    {
                        stepsMoved++;
                        stepsRemaining--;

                        var stepTraveled = ((stepsMoved * GameSettings.I.stepSize) - distanceMoved);
                        distanceMoved += stepTraveled;
                        remaining -= stepTraveled;

                        // For each step callback the body sits at the point along this pass where
                        // the boundary falls, facing its pre-pass direction. It is then restored
                        // to the pass end afterwards.
                        transform.position = startPos + ((newPos - startPos)* (1.0f - (remaining / totalMoveDist)));
                        moveDir = startDir;

                        // The step-interval effect is started without awaiting, so stepping is not
                        // held up by it.
                        if (aoeData != null && aoeData.behavior == AoeBehavior.StepInterval && stepsMoved % aoeData.stepInterval == 0)
                        {
                            FlashAoe(transform.position, moveDir);
                        }
                        
                        await onTakeStep.Invoke(this, stepsMoved, movePath); // feedback for each step moved
                    }

                    distanceMoved += remaining;

                    transform.position = newPos;
                    moveDir = newDir;
                }

                // Impacts are handled only after the frame's movement. Each one is added to the
                // path, may flash an area effect, goes to onImpact and then to each hit entity in
                // turn.
                foreach (var impact in impacts)
                {
                    movePath.AddImpact(impact);
                    
                    // FirstBounce fires only when this impact is the path's first recorded one.
                    if (aoeData != null && (aoeData.behavior == AoeBehavior.EveryBounce || (aoeData.behavior == AoeBehavior.FirstBounce && movePath.impacts.Count == 1)))
                    {
                        FlashAoe(impact);
                    }

                    await onImpact.Invoke(this, impact, movePath);
                    // do the per entity behaviours that honestly shouldn't be part of basic impact behaviour. like stun?
                    foreach (var entity in impact.hitEntities)
                    {
                        await entity.Impact(impact);
                    }
                    
                    if (impact.isBounce || impact.isGrind)
                        movePerSecond = bounceSpeed;
                }

                await onUpdate.Invoke(movePath);
                await Await.NextUpdate().ConfigureAwait(this);
            }

            if (aoeForCleanup != null)
                Destroy(aoeForCleanup.gameObject);
            
            // Completes the path at the final position and direction before the closing pauses and
            // callbacks.
            movePath.Complete(transform.position, moveDir);

            await Await.Seconds(postMovePause).ConfigureAwait(this);

            if (aoeData != null && aoeData.behavior == AoeBehavior.EndOfMove)
            {
                // slight pause to make it readable
                await Await.Seconds(0.3f).ConfigureAwait(this);
                // The end-of-move effect is awaited after an extra 0.3 seconds, so onEndMove comes
                // after it finishes.
                await FlashAoe(transform.position, moveDir).ConfigureAwait(this);
            }
            
            
            await onEndMove.Invoke(this, movePath); // feedback for the end of the move - one guaranteed callback
        }

        public async Task FlashAoe(ImpactRecord impact)
        {
            // Uses the pre-impact direction, so the effect faces the way the body came in.
            await FlashAoe(impact.pos, impact.preImpactDir).ConfigureAwait(this);
        }

        public async Task FlashAoe(Vector2 position, Vector2 dir)
        {
            // Does nothing when no area effect is attached to the shot.
            if (aoeData == null)
                return;
            
            await FlashAoe(aoeData.prefab, position, dir);
        }
        
        public async Task FlashAoe(AreaOfEffect prefab, Vector2 position, Vector2 dir)
        {
            var aoe = Instantiate(prefab);
            aoe.transform.position = position;
            aoe.transform.up = dir;
            
            // Listeners hear of the spawn before the overlap subscription, so they see the effect
            // before any overlap reports.
            onAoeSpawn?.Invoke(this, aoe);

            aoe.onAddEntities += OnAoeOverlap;
            // Waits until the effect has flashed and been destroyed.
            await aoe.FlashAndDie().ConfigureAwait(this);
        }

        private void OnAoeOverlap(List<Entity> aoeOverlaps)
        {
            // Passes the effect's overlaps on to listeners together with this projectile.
            onAoeOverlap?.Invoke(this, aoeOverlaps);
        }

        public void Stop()
        {
            // Ends a running Shoot loop the same way a death does.
            stepsRemaining = 0;
        }

        private RaycastHit2D Raycast(Vector2 vector, LayerMask collisionMask)
        {
            return Raycast(vector.normalized, vector.magnitude, collisionMask);
        }

        /// <summary>
        /// Every cast uses a circle of the current radius from the current position, so a hit
        /// distance is where the circle first touches.
        /// </summary>
        private RaycastHit2D Raycast(Vector2 dir, float dist, LayerMask collisionMask)
        {
            return Physics2D.CircleCast(transform.position, radius.amount, dir, dist, collisionMask);
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            // Draws startRadius rather than the current radius resource.
            Gizmos.DrawWireSphere(transform.position, startRadius);
        }
    }
}

/*
 * Runs the player-controlled battle unit: it builds its resources and stats when it joins a fight,
 * drives one ability through its lifecycle, and owns its status effects, consumables and essence.
 * Abilities move through ReadyAbility, then AimProjectiles or StopAiming, then StartAbility,
 * ResolveShoot and EndAbility, and finally UnreadyAbility, with an AsyncCallback raised at each
 * stage. The readiedAbility field links these calls, so ReadyAbility must come before aiming or
 * shooting. After shooting, LeaveOverlap pushes the avatar out of anything it ended up inside. The
 * phase field tells listeners whether input or overlap resolution is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Vo;
using UnityAsync;
using BeastBreaker.Battle.Essences;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Player.Weapons;
using BeastBreaker.Pickups;
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Resources;
using BeastBreaker.Records;

namespace BeastBreaker.Player {
    [RequireComponent(typeof(Entity))]
    [RequireComponent(typeof(Projectile))]
    [SelectionBase]
    public class Avatar : MonoBehaviour {
        // ~~~ INSPECTOR ~~~

        [Header("Polish")]
        public ShakeDefinition damageShake;
        public ShakeDefinition blockedShake;

        public AsyncCallback<PlayerAbility> onAbilityReady = new AsyncCallback<PlayerAbility>();
        public AsyncCallback<PlayerAbility> onAbilityStart = new AsyncCallback<PlayerAbility>();
        public AsyncCallback<PlayerAbility> onAbilityEnd = new AsyncCallback<PlayerAbility>();
        public AsyncCallback<PlayerAbility> onAbilityUnready = new AsyncCallback<PlayerAbility>();
        public AsyncCallback<Projectile> onProjectileLoaded = new AsyncCallback<Projectile>();
        public AsyncCallback onLeaveOverlapStart = new AsyncCallback();
        public AsyncCallback onLeaveOverlapStop = new AsyncCallback();
        public AsyncCallback<StatusEffect> onStatusEffectAdded = new AsyncCallback<StatusEffect>();
        public AsyncCallback<StatusEffect> onStatusEffectRemoved = new AsyncCallback<StatusEffect>();
        public AsyncCallback<Consumable> onConsumableAdded = new AsyncCallback<Consumable>();
        public AsyncCallback<Consumable> onConsumableRemoved = new AsyncCallback<Consumable>();
        public event Action<Essence> onEssenceChanged;

        public WeaponViewController weapon { get; set; }

        /// <summary>
        /// Holds every enabled avatar: OnEnable adds this instance and OnDisable removes it.
        /// </summary>
        public static List<Avatar> allAvatars = new List<Avatar>();

        // ~~~ UNITY LIFECYCLE ~~~
        void Awake() {
            entity = GetComponent<Entity>();
            projectile = GetComponent<Projectile>();
            pickupCollector = GetComponent<PickupCollector>();
        }


        void OnEnable() {
            allAvatars.Add(this);
        }



        void OnDisable() {
            allAvatars.Remove(this);
        }

        // ~~~ PROPERTIES ~~~
        [Header("Gameplay")]
        public int startingHealth = 3;
        public int startingSpeed = 10;
        public int startingActions = 2;
        public int startingAmmo = 3;
        public int startMaxCharge = 50;
        public float startingPickupRadius = 1f;


        [Header("Runtime")]
        public float projectileSpread = 0f;
        public Entity entity { get; private set; }
        public bool isAlive { get => entity.isAlive; }
        public Projectile projectile { get; private set; }
        public PickupCollector pickupCollector { get; private set; }
        /// <summary>
        /// Projectiles that aim and shoot together; JoinFight resets it to this avatar's own
        /// Projectile.
        /// </summary>
        public List<Projectile> loadedProjectiles = new List<Projectile>();
        public Essence essence { get; private set; }
        public Resource actions { get; private set; }           // Limits how many moves a player can make each turn
        public Resource ammo { get; private set; }              // Amount of times the player can shoot
        public Resource charge { get; private set; }
        public Vector2 leaveOverlapDir { get; private set; }
        public PlayerStat strength { get; private set; }        // Player's Attack and Block receptivity to Attack and Block buffs
        public PlayerStat haste { get; private set; }           // Player's speed receptivity to speedBoosts
        public PlayerStat launch { get; private set; }          // Player's speed receptivity to Launches (like Ricochets)
        public Phase phase { get; private set; }      // Doubles as player input state, and overall Gameloop state
        public enum Phase {
            IDLE,
            AIMING,
            RESOLVING_INPUT,
            RESOLVING_OVERLAP
        }

        public bool isAiming { get; private set; }




        /// <summary>
        /// Instances created by AddStatusEffect; it keeps at most one per concrete type and
        /// temporary flag.
        /// </summary>
        List<StatusEffect> statusEffects = new List<StatusEffect>();
        /// <summary>
        /// Tasks that ResolveShoot waits on; AddShootTask lets other code add tasks while a shot is
        /// still resolving.
        /// </summary>
        List<Task> shootTasks = new List<Task>();
        List<Consumable> consumables = new List<Consumable>();


        // ~~~ COLLISION LIFECYCLE ~~~
        public bool isLeavingOverlap { get => phase == Phase.RESOLVING_OVERLAP; }
        /// <summary>
        /// Pushes the avatar out of overlapping colliders, saves the current phase, and restores it
        /// only after the exit is done and one more frame has passed.
        /// </summary>
        public async Task LeaveOverlap() {
            leaveOverlapDir = Vector2.zero;

            Phase usePhase = this.phase;
            this.phase = Phase.RESOLVING_OVERLAP;


            // Tests the avatar's own circle against the collision mask; onLeaveOverlapStart is
            // raised only when this test finds an overlap.
            var collider = Physics2D.OverlapCircle(transform.position, projectile.radius.amount, GameSettings.I.avatarCollisionMask);
            if (collider) {
                await onLeaveOverlapStart.Invoke();
            }

            // The search below runs even when nothing overlaps, which still sets leaveOverlapDir.
            // Each pass probes every surround direction a further half radius out. With radius 20,
            // the first pass tests points 10 units away and the second tests points 20 away. The
            // first probe spot with no collider gives the direction.
            float crawlDistance = 0f;

            while (leaveOverlapDir == Vector2.zero) {
                crawlDistance += projectile.radius.amount * 0.5f;
                Vector2[] surroundDirs = VoHelp2D.surroundDirs;
                for(int i = 0; i < surroundDirs.Length; i++) {
                    var surroundDir = surroundDirs[i];
                    var surroundCheck = Physics2D.OverlapCircle((Vector2)transform.position + surroundDir * crawlDistance, projectile.radius.amount, GameSettings.I.avatarCollisionMask);

                    if(!surroundCheck) {
                        leaveOverlapDir = surroundDir;
                        break;
                    }
                }
            }


            // Moves 1000 units per second of World.deltaTime along the chosen direction,
            // rechecking the overlap and yielding a frame each step until the circle is clear.
            while (collider) {
                transform.position += (Vector3)leaveOverlapDir * 1000 * World.deltaTime;
                collider = Physics2D.OverlapCircle(transform.position, projectile.radius.amount, GameSettings.I.avatarCollisionMask);
                await Await.NextUpdate().ConfigureAwait(this);
            }

            // Raised on every call, even if nothing overlapped and onLeaveOverlapStart never
            // fired.
            await onLeaveOverlapStop.Invoke();

            await Await.NextUpdate().ConfigureAwait(this);

            this.phase = usePhase;
        }

        // ~~~ SHOOTING LIFECYCLE ~~~
        public async Task AimProjectiles(Vector2 dir) {
            if (readiedAbility == null)
                Debug.LogError("Aiming without readied ability??");

            foreach (Projectile projectile in loadedProjectiles) {
                projectile.stepsRemaining = (int)readiedAbility.steps;
                await projectile.Aim(dir, readiedAbility);
            }

            this.isAiming = true;
        }


        public async Task StopAiming() {
            foreach (Projectile projectile in loadedProjectiles)
                await projectile.StopAiming();

            this.isAiming = false;
        }



        PlayerAbility readiedAbility;
        /// <summary>
        /// Listeners start before onAbilityReady fires. The collision modifier is then added to the
        /// projectiles loaded at this moment, and UnreadyAbility removes it again.
        /// </summary>
        public async Task ReadyAbility(PlayerAbility ability) {
            readiedAbility = ability;
            ability.StartListeners();
            await onAbilityReady.Invoke(ability);

            ApplyAbilityCollision(ability);

        }
        public async Task StartAbility() {
            await onAbilityStart.Invoke(readiedAbility);
        }
        public async Task EndAbility() {
            // Walks the list backwards because RemoveStatusEffect deletes from it, so the indices
            // still to visit stay valid.
            for (int i = statusEffects.Count - 1; i >= 0; i--) {
                if (statusEffects[i].isTemporary) {
                    Debug.Log("Removing temporary status " + statusEffects[i].name);
                    RemoveStatusEffect(statusEffects[i]);
                }
            }
            await onAbilityEnd.Invoke(readiedAbility);
        }
        /// <summary>
        /// Does nothing unless the given ability is the one readied. It clears the field, raises
        /// onAbilityUnready, stops the listeners, and then undoes ReadyAbility's collision
        /// modifier.
        /// </summary>
        public async Task UnreadyAbility(PlayerAbility ability) {
            if (ability != null && ability == readiedAbility) {
                readiedAbility = null;
                await onAbilityUnready.Invoke(ability);
                ability.StopListeners();

                RemoveAbilityCollision(ability);


            }
        }
        public async Task ResolveShoot(float timeFactor = 1f) {
            if (readiedAbility == null)
                Debug.LogError("Shooting without readied ability??");

            isAiming = false;

            // Starts the shot on every loaded projectile. Task.WhenAll waits on a copy of the list
            // taken when it is called, so the loop checks again for tasks added by AddShootTask
            // while it waited. After all tasks finish, LeaveOverlap settles the avatar.
            shootTasks.Clear();


            foreach (Projectile initialProjectile in loadedProjectiles) {
                initialProjectile.stepsRemaining = (int)readiedAbility.steps;
                AddShootTask(initialProjectile.Shoot(entity, timeFactor));
            }

            while (shootTasks.Any(x => !x.IsCompleted))
                await Task.WhenAll(shootTasks).ConfigureAwait(this);

            await LeaveOverlap().ConfigureAwait(this);
        }

        void ApplyAbilityCollision(PlayerAbility ability) {
            if (ability.projectileData.doesModifyCollision)
                foreach (Projectile projectile in loadedProjectiles)
                    projectile.collision.AddModifier(ability.projectileData.collisionModifier);
        }
        void RemoveAbilityCollision(PlayerAbility ability) {
            if (ability.projectileData.doesModifyCollision)
                foreach (Projectile projectile in loadedProjectiles)
                    projectile.collision.RemoveModifier(ability.projectileData.collisionModifier);
        }


        /// <summary>
        /// Marks input as resolving while the weapon plays out its turn; weapon must be assigned
        /// before this is called.
        /// </summary>
        public async Task ResolveTurn() {
            phase = Phase.RESOLVING_INPUT;
            await weapon.ResolveTurn().ConfigureAwait(this);
            phase = Phase.IDLE;
        }


        public void AddShootTask(Task task) {
            shootTasks.Add(task);
        }

        /// <summary>
        /// Destroys the previous essence's GameObject before replacing it. Passing null simply
        /// clears the essence, and onEssenceChanged is raised in every case.
        /// </summary>
        public void SetEssence(Essence essence) {
            if (this.essence != null)
                Destroy(this.essence.gameObject);

            this.essence = essence;

            if (this.essence != null)
                this.essence.SetAvatar(this);

            onEssenceChanged?.Invoke(this.essence);
        }

        /// <summary>
        /// Creates the consumable as a child of the avatar and starts its ability on this
        /// GameObject. It then watches its uses, so reaching zero removes and destroys it through
        /// OnConsumableUsesZero.
        /// </summary>
        public void AddConsumable(Consumable consumablePrefab) {
            Consumable newConsumable = Instantiate(consumablePrefab, transform, false);
            newConsumable.ability.Initialize(gameObject);

            consumables.Add(newConsumable);
            onConsumableAdded?.Invoke(newConsumable);

            newConsumable.uses.onBecomeZero += OnConsumableUsesZero;
        }

        public void RemoveConsumable(Consumable consumable) {
            consumable.uses.onBecomeZero -= OnConsumableUsesZero;

            onConsumableRemoved?.Invoke(consumable);
            consumables.Remove(consumable);
            Destroy(consumable.gameObject);
        }

        /// <summary>
        /// Finds the consumable whose uses resource raised the event.
        /// </summary>
        void OnConsumableUsesZero(ResourceChangeRecord record) {
            RemoveConsumable(consumables.FirstOrDefault(x => x.uses == record.resource));
        }


        /// <summary>
        /// Duplicates are matched by concrete type together with the temporary flag. A match
        /// receives OnDuplicateAdded(value) and no new instance is made, so one type can exist once
        /// as temporary and once as permanent.
        /// </summary>
        public void AddStatusEffect(StatusEffect statusEffectPrefab, int value) {

            StatusEffect exists = GetStatusEffectOfType(statusEffectPrefab.GetType(), statusEffectPrefab.isTemporary);

            if (exists != null) {
                exists.OnDuplicateAdded(value);
            }
            else {

                StatusEffect newStatus = Instantiate(statusEffectPrefab, transform, false);
                newStatus.Initialize(this, value);

                statusEffects.Add(newStatus);

                onStatusEffectAdded?.Invoke(newStatus);
            }
        }

        /// <summary>
        /// Listeners are told before the effect leaves the list and its GameObject is destroyed.
        /// </summary>
        public void RemoveStatusEffect(StatusEffect statusEffect) {
            onStatusEffectRemoved?.Invoke(statusEffect);

            statusEffects.Remove(statusEffect);
            Destroy(statusEffect.gameObject);

        }

        public StatusEffect GetStatusEffectOfType(Type type, bool isTemporary) {
            return statusEffects.FirstOrDefault(x => x.GetType() == type && isTemporary == x.isTemporary);
        }

        // ~~~ DAMAGE LIFECYCLE ~~~
        async Task OnDamaged(DamageRecord record) {
            if (isAlive) {
                Vector3 usePosition = transform.position + (Vector3)VoHelp2D.GetRandomDir() * 50;

                if (record.damageRecieved > 0) {
                    SingletonManager<VoStampManager>.I.Stamp("-" + string.Format("{0}", record.damageRecieved), Color.red, usePosition, VisualSettings.I.genericStamp);

                    WorldCamera.I.shaker.Shake(damageShake, record.damageApplied);

                    World.Freeze(0.01f);

                    await World.WaitUntilUnfrozen().ConfigureAwait(this);
                }
                else {
                    SingletonManager<VoStampManager>.I.Stamp("Blocked!", Color.white, usePosition, VisualSettings.I.genericStamp);

                    WorldCamera.I.shaker.Shake(blockedShake, record.damageApplied);
                }




            }
        }

        /// <summary>
        /// Any death of this avatar ends the fight as a player loss.
        /// </summary>
        void OnDied(DeathRecord record) {
            FightManager.I.EndFight(EndCondition.PLAYER_DIED);
        }

        // ~~~ DEBUG ~~~
        void OnDrawGizmos() {
            Gizmos.color = Color.cyan;
            // Draws the pickup radius multiplied by 200 so it is visible in the editor.
            Gizmos.DrawWireSphere(transform.position, startingPickupRadius * 200);
            Gizmos.color = Color.white;
        }

        // ~~~ EVENTLESS ~~~
        public void JoinFight() {
            entity.health.SetMax(startingHealth, ResourceMaxBehaviour.SCALE_DELTA);
            projectile.speed.SetAmount(startingSpeed);


            actions = new Resource(startingActions, startingActions);
            ammo = new Resource(startingAmmo, startingAmmo);
            // Charge starts empty, with startMaxCharge as its maximum.
            charge = new Resource(0, startMaxCharge, false);

            strength = new PlayerStat(0);
            haste = new PlayerStat(0);
            launch = new PlayerStat(0);

            pickupCollector.pickupRadius = startingPickupRadius;

            loadedProjectiles.Clear();
            loadedProjectiles.Add(projectile);

            entity.onDamaged += OnDamaged;
            entity.onDie += OnDied;
        }

        public void LeaveFight(EndCondition endCondition) {
            entity.onDamaged -= OnDamaged;
            entity.onDie -= OnDied;

        }
    }
}

/*
 * Base game-world object with health and block resources, a team, and a set of awaitable event
 * hooks. Enabled instances register in a static set, and the team-wide turn methods walk that set
 * in sequence, awaiting each entity's turn start or end. Damage raises onAttacked, then takes the
 * amount from block first and health second, raises onDamaged, and calls Die when health runs out.
 * Die and Resurrect toggle a private death flag that, together with the component being enabled,
 * defines isAlive.
 */
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Vo;
using BeastBreaker.Resources;
using BeastBreaker.Records;
using FMODUnity;
using BeastBreaker.Player;
using Avatar = BeastBreaker.Player.Avatar;

namespace BeastBreaker
{
    [DisallowMultipleComponent]
    public class Entity : VoBehaviour, IDamageDealer
    {
        public EntityTeam team = EntityTeam.BEAST_1;

        public virtual bool isAlive => isActiveAndEnabled && !didDie;
        public bool isAvatar => avatar != null;
        public bool isProjectile => projectile != null;
        public Avatar avatar { get; private set; }
        public Projectile projectile { get; private set; }

        /// <summary>
        /// Holds every enabled Entity. OnEnable adds it and OnDisable removes it, so disabled
        /// entities are skipped by the team turn methods.
        /// </summary>
        public static HashSet<Entity> allEntities = new HashSet<Entity>();

        /**
         * EVENTS
         */
        public AsyncCallback onTurnStart = new AsyncCallback();
        public AsyncCallback onTurnEnd = new AsyncCallback();
        public AsyncCallback<ImpactRecord> onImpacted = new AsyncCallback<ImpactRecord>();
        public AsyncCallback<AttackRecord> onAttacked = new AsyncCallback<AttackRecord>();
        public AsyncCallback<DamageRecord> onDamaged = new AsyncCallback<DamageRecord>();
        public AsyncCallback<DeathRecord> onDie = new AsyncCallback<DeathRecord>();
        public AsyncCallback onResurrect = new AsyncCallback();

        [FMODUnity.EventRef]
        public string blockSound;


        /**
         * RESOURCES
         */
        public virtual Resource health => _health;
        public virtual Resource block => _block;
        private Resource _health = new Resource();
        private Resource _block = new Resource();
        public bool isInvulnerable { get; set; }
        private bool didDie;


        /**
         * ENTITY TYPE
         */
        public bool isBeastComponent => isBeastScale || isBeastCore || isBeastBarrier;
        /// <summary>
        /// These categories depend only on the GameObject's layer, so changing the layer changes
        /// the category. isBeastBreakable is not part of isBeastComponent.
        /// </summary>
        public bool isBeastScale => gameObject.layer == (int)GameLayer.BeastScale;
        public bool isBeastBreakable => gameObject.layer == (int)GameLayer.BeastBreakable;
        public bool isBeastCore => gameObject.layer == (int)GameLayer.BeastCore;
        public bool isBeastBarrier => gameObject.layer == (int)GameLayer.BeastBarrier;

        /**
         * IDAMAGEDEALER
         */
        public string damageDealerName => name;



        protected virtual void Awake()
        {
            // Cached once, so an Avatar or Projectile added after Awake is not picked up.
            avatar = GetComponent<Avatar>();
            projectile = GetComponent<Projectile>();
        }


        private void OnEnable()
        {
            allEntities.Add(this);
        }

        private void OnDisable()
        {
            allEntities.Remove(this);
        }


        public virtual async Task Impact(ImpactRecord impact)
        {
            await onImpacted.Invoke(impact);
        }

        public virtual async Task Damage(int amount, IDamageDealer attacker, ImpactRecord impact = null, bool ignoreBlock = false)
        {
            var damage = new Resource(amount);


            var attackRecord = new AttackRecord(attacker, this, damage, impact);
            await onAttacked.Invoke(attackRecord);
            // damage.amount is checked only after onAttacked has completed. Attack listeners
            // therefore still run for invulnerable targets, and a zero amount ends the call after
            // them.
            if (damage.amount == 0 || isInvulnerable) return;

            var damageRecord = new DamageRecord(attacker, this, impact);
            damageRecord.initialHealth = health.amount;
            damageRecord.damageApplied = damage.amount;
            // Block absorbs up to the full damage amount. Example: 5 damage against 3 block
            // removes 3 block and 2 health. With ignoreBlock, blockRemoved stays 0 and all 5 go to
            // health.
            if(!ignoreBlock) damageRecord.blockRemoved = Mathf.Min(block.amount, damage.amount);

            if(damageRecord.blockRemoved > 0 && !string.IsNullOrEmpty (blockSound))
                RuntimeManager.PlayOneShot(blockSound);

            // The damage is reduced by the absorbed block first, so only the remainder reaches
            // health.
            damage.Lose(damageRecord.blockRemoved);
            block.Lose(damageRecord.blockRemoved);
            health.Lose(damage.amount);
            damageRecord.resultHealth = health.amount;

            await onDamaged.Invoke(damageRecord);

            // A non-null impact marks the death as from touch. Passing fromDamage as true skips
            // the second onAttacked call inside Die.
            if(health.isEmpty)
                await Die(attacker, impact != null, true);
        }

        public virtual async Task Die(IDamageDealer attacker, bool fromTouch, bool fromDamage = false, bool overrideInvulnerable = false)
        {
            // Calls after death do nothing, so onDie fires once per life until Resurrect clears
            // the flag.
            if (didDie) return;
            if (isInvulnerable && !overrideInvulnerable) return;

            // Kills that do not come through Damage raise onAttacked here, with the entity's own
            // health resource as the attack amount.
            if (!fromDamage)
            {
                var attackRecord = new AttackRecord(attacker, this, health, null);
                await onAttacked.Invoke(attackRecord);
            }

            // The flag is set before onDie is awaited, so a Die call made by a listener returns at
            // once.
            didDie = true;

            health.LoseAll();

            await onDie.Invoke(new DeathRecord(attacker, this, fromTouch));
        }

        public virtual async Task Resurrect(int withHealth = 0)
        {
            // No check is made on whether the entity was actually dead.
            didDie = false;

            // A zero argument refills health to maximum. Any other value is set as the exact
            // amount.
            if (withHealth == 0)
                health.FillToMax();
            else
                health.SetAmount(withHealth);

            await onResurrect.Invoke();
        }

        /// <summary>
        /// True for the same entity, or when one side is a RedirectEntity whose targetEntity is the
        /// other. If both are redirects, only entity1's target is checked, and redirects are
        /// followed one level only.
        /// </summary>
        public static bool IsLinked(Entity entity1, Entity entity2)
        {
            if (entity1 == entity2) return true;

            if (entity1 is RedirectEntity) return (entity1 as RedirectEntity).targetEntity == entity2;
            if (entity2 is RedirectEntity) return (entity2 as RedirectEntity).targetEntity == entity1;

            return false;
        }


        public static async Task StartTurnForTeam(EntityTeam team)
        {
            // ToList takes a snapshot first, so entities enabling or disabling during an awaited
            // turn do not disturb the loop. The order follows HashSet enumeration, which is
            // unspecified.
            var entityList = allEntities.Where(e => e.team == team).ToList();
            foreach (var entity in entityList) await entity.StartTurn();
        }

        public static async Task EndTurnForTeam(EntityTeam team)
        {
            var entityList = allEntities.Where(e => e.team == team).ToList();
            foreach (var entity in entityList) await entity.EndTurn();
        }

        protected virtual async Task StartTurn()
        {
            // When this setting is on, block is cleared at the start of each entity's own turn,
            // before the onTurnStart listeners run.
            if (GameSettings.I.removeBlockAtEndOfTurn)
                block.LoseAll();
            await onTurnStart.Invoke();
        }

        protected virtual async Task EndTurn()
        {
            await onTurnEnd.Invoke();
        }


        /// <summary>
        /// Editor context-menu shortcuts: kill with no attacker, or deal 1 damage with no attacker.
        /// </summary>
        [ContextMenu("Die")]
        private async void DebugDie() => await Die(null, false);

        [ContextMenu("Damage")]
        private async void DebugDamage() => await Damage(1, null);
    }
}

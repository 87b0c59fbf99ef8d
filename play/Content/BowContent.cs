/*
 * Builds the bow's four abilities and wraps them in one bow equipment entry. Each ability comes
 * from Bow, which creates a projectile BowAbility with its charge cost and ammo cost. On attaches
 * an event object to an ability, and Do hangs effects on that object; some effects are gated by
 * condition components added to the same effect object. The stuck-arrow and arrow projectiles
 * built first are shared by the shots.
 */
using BeastBreaker;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.Ability.Conditions;
using BeastBreaker.Player.Ability.Effects;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Shared;
using UnityEngine;
using static Play.ItemContent;
using CompareOp = BeastBreaker.Player.Ability.PlayerAbilityEffectCondition.CompareOp;

namespace Play
{
    /// <summary>
    /// The bow: arrows fly while the avatar stands; each ability spends ammo (refilled each turn)
    /// and its charge cost.
    /// </summary>
    public static class BowContent
    {
        /// <summary>
        /// This is null until Build runs, and then holds a single bow.
        /// </summary>
        public static Equipment[] equipment;

        public static void Build()
        {
            // Only the plain arrow gets an Arrow component; Shoot fires the stuck arrow instead.
            Projectile stuck = Projectile("StuckArrow", 15f), arrow = Projectile("Arrow", 15f);
            arrow.gameObject.Add<Arrow>();

            var single = Bow("Shoot", "1 ammo: an arrow flies 8 steps, faster each step, +1 charge a step; it sticks in the part it hits for 1 damage.", 0, 1, Shot(stuck, 8, false));
            // This keeps the Shoot arrow in place after its flight instead of destroying it.
            single.projectileData.destroyWhenDone = false;
            GameObject impact = On<ProjectileImpactEvent>(single);
            Do<StickToPartEffect>(impact);
            Do<DamageEffect>(impact);
            Do<PlaySoundEffect>(impact, s => s.eventPath = "event:/Bow/Hit");
            Do<ApplyEssenceEffect>(impact);
            GameObject step = On<ProjectileTakeStepEvent>(single);
            Do<GainSpeedEffect>(step);
            Do<GainChargeEffect>(step);

            var volley = Bow("Volley", "2 ammo: three arrows fan out 6 steps and bounce, 1 damage per hit; each stops at its second bounce.", 0, 2, Shot(arrow, 6, true));
            volley.projectileData.repeatMode = ProjectileRepeatMode.Fixed;
            volley.projectileData.repeatCount = 3;
            volley.projectileData.angleShape = ProjectileAngleShape.Cone;
            volley.projectileData.angleBetweenProjectiles = 20f;
            volley.projectileData.delayPerRepeat = 0.05f;
            impact = On<ProjectileImpactEvent>(volley);
            Do<DamageEffect>(impact);
            // The stop effect carries a bounce-count condition of at least 2, so the first bounce
            // lets the arrow fly on.
            Do<StopMovingEffect>(impact, null).gameObject.Add<BounceCountCondition>(c => { c.comparison = CompareOp.GreaterOrEqual; c.threshold = 2; });

            var phantom = Bow("Phantom Arrow", "1 ammo: an arrow flies 32 steps and passes through the arena's walls to the far side; 1 damage per 8 steps flown.", 10, 1, Shot(arrow, 32, true));
            impact = On<ProjectileImpactEvent>(phantom);
            Do<WrapArenaEffect>(impact, null, typeof(ImpactArenaCondition));
            // With 8 steps per damage, a full 32-step flight comes to 4 damage.
            Do<DamageByDistanceEffect>(impact, d => d.stepsPerDamage = 8);
            Do<ShakeEffect>(On<ProjectileEndMoveEvent>(phantom), s => s.shake = AvatarContent.shake);

            var burst = Bow("Burst Shot", "All ammo: an arrow flies 8 steps, damage = the beast's defense; past 3 steps it bursts into 3 shards flying back. Each blasts 1 damage where it stops.", 20, 1, Shot(arrow, 8, false));
            // The cost type All matches the described use of all ammo, while the baseAmmoCost set
            // by Bow stays at 1.
            burst.ammoCostType = BowAbility.AmmoCostType.All;
            burst.projectileData.angleShape = ProjectileAngleShape.Cone;
            burst.projectileData.angleBetweenProjectiles = 30f;
            impact = On<ProjectileImpactEvent>(burst);
            Do<DamageByBeastStat>(impact, d => d.stat = BeastStat.Defense);
            // The shards are plain arrows of 3 steps each, repeated a fixed three times.
            var shards = Shot(arrow, 3, false);
            shards.repeatMode = ProjectileRepeatMode.Fixed;
            shards.repeatCount = 3;
            // The condition is Greater than 3, so an impact after 3 steps or fewer spawns no
            // shards, while one after 4 or more does.
            Do<SpawnProjectile>(impact, s => s.projectileData = shards).gameObject.Add<StepsTakenCondition>(c => { c.comparison = CompareOp.Greater; c.threshold = 3; });
            // Ending its movement spawns the blast area from ItemContent, and projectile overlaps
            // with that area deal damage.
            Do<SpawnAoe>(On<ProjectileEndMoveEvent>(burst), s => s.aoePrefab = blast);
            Do<DamageEffect>(On<ProjectileAoeOverlapEvent>(burst));

            // This is one equipment entry holding the four abilities in the order shown.
            equipment = new[] { Equipment(WeaponType.Bow, single, volley, phantom, burst) };
        }

        private static BowAbility Bow(string name, string text, int cost, int ammo, PlayerAbilityProjectile shot)
        {
            // Every bow ability uses projectile movement, so only the name, text, costs and shot
            // vary.
            var bow = Ability<BowAbility>(name, text, cost, AbilityMovementType.Projectile, shot);
            bow.baseAmmoCost = ammo;
            return bow;
        }
    }
}

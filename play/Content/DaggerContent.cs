/*
 * Builds the dagger's four abilities and stores them in one Equipment asset. Each ability comes
 * from ItemContent's builders: Ability makes the prefab, On adds an event child under it, and Do
 * adds an effect child under that event, with any condition types on the same child. The shared
 * prefabs it uses (dagger, sparks, trigon, shardPickup) are ItemContent statics. ItemContent.Build
 * therefore has to run before this Build, or those fields are still null.
 */
using BeastBreaker;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.Ability.Conditions;
using BeastBreaker.Player.Ability.Effects;
using BeastBreaker.Player.Ability.Events;
using UnityEngine;
using static Play.ItemContent;

namespace Play
{
    /// <summary>
    /// The dagger's abilities: thrown daggers count down and come back as pickups.
    /// </summary>
    public static class DaggerContent
    {
        public static Equipment[] equipment;

        public static void Build()
        {
            var thrown = Ability<DaggerAbility>("Throw Dagger", "Throw a dagger 8 steps for 2 damage; it stays where it stops.", 0, AbilityMovementType.Projectile, Shot(dagger, 8, false));
            thrown.baseCount = 3;
            // Because the projectile is kept after its move, the dagger object, which carries a
            // DaggerPickup, stays where it stopped.
            thrown.projectileData.destroyWhenDone = false;
            GameObject impact = On<ProjectileImpactEvent>(thrown);
            Do<DamageEffect>(impact, d => d.baseDamage = 2);
            // The ProjectileTag goes on the essence effect's own child after Do returns, because
            // Do's condition list only takes bare types with no setup. Its tag is the dagger
            // prefab's name.
            Do<ApplyEssenceEffect>(impact).gameObject.Add<ProjectileTag>(t => t.tag = dagger.name);
            Do<SpawnParticlesEffect>(On<DealtDamageEvent>(thrown), s => s.particles = sparks);

            var fan = Ability<DaggerAbility>("Trigon", "Throw every dagger; the triangle they make with you deals 1.", 0, AbilityMovementType.Projectile,
                Shot(dagger, 6, false, new AoeData(trigon, AoeBehavior.EndOfMove)));
            fan.baseCount = 2;
            fan.usesAllCount = true;
            fan.projectileData.destroyWhenDone = false;
            // With usesAllCount set, the WeaponResource repeat mode ties the number of projectiles
            // to the dagger count rather than to actions, fanned in a cone 40 degrees apart.
            fan.projectileData.repeatMode = ProjectileRepeatMode.WeaponResource;
            fan.projectileData.angleShape = ProjectileAngleShape.Cone;
            fan.projectileData.angleBetweenProjectiles = 40f;
            Do<SetupTrigonEffect>(On<ProjectileAoeSpawnEvent>(fan));
            Do<DamageEffect>(On<ProjectileAoeOverlapEvent>(fan));

            var lunge = Ability<DaggerAbility>("Lunge", "Dash 6 steps for 1 damage, 3 on a core; hit scales drop shards.", 10, AbilityMovementType.Player, Shot(null, 6, true));
            impact = On<ProjectileImpactEvent>(lunge);
            Do<DamageEffect>(impact);
            // Both DamageEffects sit on the same impact event, and only the second is gated by the
            // core condition. A core hit runs both, which matches the text's 3.
            Do<DamageEffect>(impact, d => d.baseDamage = 2, typeof(ImpactCoreCondition));
            Do<ScavengeEffect>(impact, s => s.lootPrefab = shardPickup, typeof(ImpactScaleCondition));

            var smoke = Ability<DaggerAbility>("Smoke Bomb", "The beast stays 1 turn longer.", 30, AbilityMovementType.None, Shot(null, 0, false));
            GameObject start = On<AbilityStartEvent>(smoke);
            Do<IncreaseRampageCounter>(start);
            Do<SpawnParticlesEffect>(start, s => s.particles = sparks);

            equipment = new[] { Equipment(WeaponType.Dagger, thrown, fan, lunge, smoke) };
        }
    }
}

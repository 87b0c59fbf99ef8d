/*
 * Builds the spellbook's six abilities and one Equipment asset that holds them in this order. The
 * five projectile spells all fire the same Orb prefab and differ only in step count, bounce, area
 * behaviour and the effects attached to their events. blast, aura, sparks and cracked come from
 * ItemContent, which must be built first.
 */
using System.Collections.Generic;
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
    /// The spellbook's abilities: two fixed spells and two spreads of two, one shown at a time.
    /// </summary>
    public static class SpellbookContent
    {
        public static Equipment[] equipment;

        public static void Build()
        {
            // Every projectile spell shares this one Orb prefab, so changing it changes all of
            // them.
            Projectile orb = Projectile("Orb", 15f);

            var bolt = Ability<SpellbookAbility>("Arcane Bolt", "A bolt per action, 10 steps; it bursts on every bounce for 1, 3 on a core.", 10, AbilityMovementType.Projectile,
                Shot(orb, 10, true, new AoeData(blast, AoeBehavior.EveryBounce)));
            bolt.projectileData.repeatMode = ProjectileRepeatMode.Actions;
            bolt.projectileData.angleShape = ProjectileAngleShape.Cone;
            bolt.projectileData.angleBetweenProjectiles = 15f;
            Do<SpawnParticlesEffect>(On<ProjectileAoeSpawnEvent>(bolt), s => s.particles = sparks);
            GameObject overlap = On<ProjectileAoeOverlapEvent>(bolt);
            Do<DamageEffect>(overlap);
            // On a core overlap both damage effects run, and the second runs only there. That
            // matches the text's 3 on a core against 1 elsewhere.
            Do<DamageEffect>(overlap, d => d.baseDamage = 2, typeof(ImpactCoreCondition));

            var shuffle = Ability<SpellbookAbility>("Reshuffle", "Show the other spread.", 30, AbilityMovementType.None, Shot(null, 0, false));
            Do<ShuffleSpellbookEffect>(On<AbilityStartEvent>(shuffle));

            var lance = Ability<SpellbookAbility>("Acid Lance", "8 steps; every 2nd step a burst applies your essence.", 15, AbilityMovementType.Projectile,
                Shot(orb, 8, false, new AoeData(blast, AoeBehavior.StepInterval, 2)));
            Do<ApplyEssenceEffect>(On<ProjectileAoeOverlapEvent>(lance));

            var fracture = Ability<SpellbookAbility>("Fracture", "8 steps for 1 damage; the orb passes through scales, and each it hits cracks (+1 damage taken).", 10, AbilityMovementType.Projectile, Shot(orb, 8, true));
            fracture.projectileData.doesModifyCollision = true;
            // Removing BeastScale from the orb's collisions, at priority 1, is what lets it pass
            // through scales as the text says.
            fracture.projectileData.collisionModifier = new CollisionModifier { type = CollisionModifier.Type.Remove, priority = 1, layers = new List<GameLayer> { GameLayer.BeastScale } };
            GameObject impact = On<ProjectileImpactEvent>(fracture);
            // Only impacts on scales get the cracked modifier, which adds 1 damage taken. The
            // damage effect runs on every impact.
            Do<ApplyTileModifierEffect>(impact, a => a.Set("tileModifierPrefab", cracked), typeof(ImpactScaleCondition));
            Do<DamageEffect>(impact);

            var aura = Ability<SpellbookAbility>("Aura", "6 steps; everything the orb's aura touches takes 1.", 20, AbilityMovementType.Projectile,
                Shot(orb, 6, true, new AoeData(ItemContent.aura, AoeBehavior.Constant)));
            Do<DamageEffect>(On<ProjectileAoeOverlapEvent>(aura));

            var meteor = Ability<SpellbookAbility>("Meteor", "6 steps for 2 damage; the first bounce bursts for 1.", 25, AbilityMovementType.Projectile,
                Shot(orb, 6, true, new AoeData(blast, AoeBehavior.FirstBounce)));
            // The orb's own impact deals 2, and the area from its first bounce deals 1 through the
            // overlap effect below.
            Do<DamageEffect>(On<ProjectileImpactEvent>(meteor), d => d.baseDamage = 2);
            Do<SpawnParticlesEffect>(On<DealtDamageEvent>(meteor), s => s.particles = sparks);
            Do<DamageEffect>(On<ProjectileAoeOverlapEvent>(meteor));

            equipment = new[] { Equipment(WeaponType.Spellbook, bolt, shuffle, lance, fracture, aura, meteor) };
        }
    }
}

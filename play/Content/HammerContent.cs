/*
 * Builds the hammer's four abilities through the Hammer helper and stores them as one Equipment
 * asset. Every ability costs no charge and has extraStepsMultiplier set to 1. The parts that scale
 * with the combo come from effects set to their HammerCombo modes. It reads blast and sparks from
 * ItemContent, so ItemContent.Build must run first.
 */
using BeastBreaker;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.Ability.Conditions;
using BeastBreaker.Player.Ability.Effects;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Player.StatusEffects;
using UnityEngine;
using static Play.ItemContent;

namespace Play
{
    /// <summary>
    /// The hammer's abilities: each builds its own combo while it is repeated.
    /// </summary>
    public static class HammerContent
    {
        public static Equipment[] equipment;

        public static void Build()
        {
            var smash = Hammer("Smash", "Charge 5 steps; a hit damages the tile and its neighbours for 1 + [combo].", AbilityMovementType.Player, Shot(null, 5, true));
            GameObject impact = On<ProjectileImpactEvent>(smash);
            Do<DamageAdjacentTilesEffect>(impact, d => d.damageType = DamageAdjacentTilesEffect.DamageType.HammerCombo);
            // Sparks play only when the impact is on something that takes no damage. The
            // adjacent-tile damage and the essence effect run on every impact.
            Do<SpawnParticlesEffect>(impact, s => s.particles = sparks, typeof(ImpactNonDamageableCondition));
            Do<ApplyEssenceEffect>(impact);

            var wave = Hammer("Shockwave", "A wave per action, 4 steps; it bursts [combo] more times where it stops.", AbilityMovementType.Projectile,
                Shot(Projectile("Wave", 12f), 4, true, new AoeData(blast, AoeBehavior.EndOfMove)));
            wave.projectileData.repeatMode = ProjectileRepeatMode.Actions;
            wave.projectileData.angleShape = ProjectileAngleShape.Cone;
            wave.projectileData.angleBetweenProjectiles = 20f;
            // At the end of its move, MultiAoeDamage repeats the blast by the combo. Each overlap
            // deals base damage and combo damage and also distracts the beast.
            Do<MultiAoeDamage>(On<ProjectileEndMoveEvent>(wave), m => m.repeatMode = MultiAoeDamage.RepeatMode.HammerCombo);
            GameObject overlap = On<ProjectileAoeOverlapEvent>(wave);
            Do<DamageEffect>(overlap);
            Do<HammerComboDamageEffect>(overlap);
            Do<DistractBeastEffect>(overlap);

            var shatter = Hammer("Shatter", "Charge 5 steps; a hit scale shatters up to 3 scales around it.", AbilityMovementType.Player, Shot(null, 5, true));
            Do<ShatterEffect>(On<ProjectileImpactEvent>(shatter), s => { s.maxDamage = 3; s.shatterSound = "event:/Hammer/Shatter"; }, typeof(ImpactScaleCondition));

            var roar = Hammer("Roar", "Charge 3 steps roaring: the beast's strength is halved; it leaves you Winded (your charges take 1 step fewer).", AbilityMovementType.Player, Shot(null, 3, true));
            Do<ModifyBeastStatEffect>(On<AbilityStartEvent>(roar), m => { m.mode = ModifyBeastStatEffect.ModifyMode.Multiplier; m.multiplier = 0.5f; });
            // Written as Play.Build because inside this class the name Build refers to its own
            // method. Winded is an IncreaseHasteStatus marked negative, and applying it with value
            // -1 when the roar ends is what takes a step off later charges.
            var winded = Play.Build.Prefab("Winded").Add<IncreaseHasteStatus>(s => { s.displayName = "Winded"; s.effectType = StatusEffect.EffectType.Negative; });
            Do<ApplyPlayerStatusEffect>(On<AbilityEndEvent>(roar), a => { a.statusEffectPrefab = winded; a.value = -1; });

            equipment = new[] { Equipment(WeaponType.Hammer, smash, wave, shatter, roar) };
        }

        private static HammerAbility Hammer(string name, string text, AbilityMovementType movement, PlayerAbilityProjectile shot)
        {
            var hammer = Ability<HammerAbility>(name, text, 0, movement, shot);
            hammer.extraStepsMultiplier = 1;
            return hammer;
        }
    }
}

/*
 * Changes the value of a status effect that the target avatar already has, and runs on impact,
 * dealt damage, area overlap, area spawn, ability start and ability end. Every event calls the
 * same Modify, so each firing applies the change once more. Add mode with amount 2 fired on impact
 * and on dealt damage therefore adds 4 in total.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class ModifyPlayerStatusEffect : PlayerAbilityEffect
        , IProjectileImpact
        , IDealtDamage
        , IProjectileAoeOverlap
        , IProjectileAoeSpawn, IAbilityStart, IAbilityEnd
    {
        public enum ModifyMode
        {
            Set,
            Add,
            Subtract
        }
        
        public ModifyMode modifyMode = ModifyMode.Set;
        public int modifyAmount = 0;

        /// <summary>
        /// Used only to pick the effect's runtime type and its temporary flag; the prefab itself is
        /// never spawned.
        /// </summary>
        public StatusEffect statusEffectPrefab;

        private async Task Modify()
        {
            // Looks up an existing effect of the prefab's type with the same temporary flag, so a
            // temporary and a lasting effect of one type are kept apart.
            var statusEffect = ability.targetAvatar.GetStatusEffectOfType(statusEffectPrefab.GetType(), statusEffectPrefab.isTemporary);
            // When the avatar lacks the effect nothing happens, even in Set mode; this never adds
            // a new effect.
            if (statusEffect == null) return;
            
            switch (modifyMode)
            {
                case ModifyMode.Add:
                    statusEffect.value.Gain(modifyAmount);
                    break;
                case ModifyMode.Subtract:
                    statusEffect.value.Lose(modifyAmount);
                    break;
                case ModifyMode.Set:
                    statusEffect.value.SetAmount(modifyAmount);
                    break;
            }

            // An effect whose value has become empty, for example after Set to 0 or a large
            // Subtract, is removed from the avatar instead of staying at zero.
            if (statusEffect.value.isEmpty) ability.targetAvatar.RemoveStatusEffect(statusEffect);
        }
        
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            await Modify();
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            await Modify();
        }

        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            await Modify();
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            await Modify();
        }

        public async Task OnAbilityStart()
        {
            await Modify();
        }

        public async Task OnAbilityEnd()
        {
            await Modify();
        }
    }
}

/*
 * Grants the casting avatar extra actions when its ability lands. Impact and dealt-damage events
 * scale the gain by the number of objects hit. Area-of-effect events and the end of the ability
 * each grant one unit of amount.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class GainActionsEffect : PlayerAbilityEffect,
        IProjectileImpact,
        IDealtDamage,
        IProjectileAoeSpawn,
        IProjectileAoeOverlap,
        IAbilityEnd
    {
        /// <summary>
        /// The actions granted per unit. With 2, an impact that hits 3 objects grants 6.
        /// </summary>
        public int amount = 1;

        private void Gain(int hits)
        {
            // The hit count multiplies amount, so an impact record with zero objects hit grants
            // nothing.
            ability.targetAvatar.actions.Gain(hits * amount);
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            Gain(impact.numObjectsHit);
        }

        public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
        {
            Gain(impact.numObjectsHit);
        }

        public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
        {
            Gain(1);
        }

        public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
        {
            Gain(1);
        }

        public async Task OnAbilityEnd()
        {
            Gain(1);
        }

        public override Variable GetVariable(string variableName)
        {
            // Any other name falls through to the base lookup.
            if (variableName == "actionsGain") return new Variable(amount, amount);

            return base.GetVariable(variableName);
        }
    }
}

/*
 * Adds block to the casting avatar's entity. Impact and dealt-damage events scale the gain by the
 * number of objects hit. Area-of-effect events and the start of the ability each add one unit of
 * amount.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class GainBlockEffect : PlayerAbilityEffect,
        IProjectileImpact,
        IDealtDamage,
        IProjectileAoeSpawn,
        IProjectileAoeOverlap,
        IAbilityStart
    {
        /// <summary>
        /// The block per unit. With 2, an impact hitting 3 objects adds 6 block.
        /// </summary>
        public int amount = 1;

        private void Gain(int hits)
        {
            // A zero hit count adds nothing. Block goes to the avatar's entity, not to what was
            // hit.
            ability.targetAvatar.entity.block.Gain(hits * amount);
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

        /// <summary>
        /// Grants block as soon as the ability starts, before any projectile event.
        /// </summary>
        public async Task OnAbilityStart()
        {
            Gain(1);
        }

        public override Variable GetVariable(string variableName)
        {
            if (variableName == "blockGain") return new Variable(amount, amount);

            return base.GetVariable(variableName);
        }
    }
}

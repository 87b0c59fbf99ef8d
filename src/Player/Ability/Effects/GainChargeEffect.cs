/*
 * Builds the casting avatar's charge from many ability events: impacts and dealt damage scaled by
 * objects hit, and one unit each for an area-of-effect spawn or overlap, every projectile step,
 * the start of the ability and its end. One cast can raise several of these events, so each one
 * adds to the total.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class GainChargeEffect : PlayerAbilityEffect,
        IProjectileImpact,
        IDealtDamage,
        IProjectileAoeSpawn,
        IProjectileAoeOverlap,
        IProjectileTakeStep,
        IAbilityStart,
        IAbilityEnd
    {
        /// <summary>
        /// The charge per unit.
        /// </summary>
        public int amount = 1;

        private void Gain(int hits)
        {
            // Example: amount 1 and a projectile that moves 4 steps and then hits 2 objects give 1
            // at start, 4 for the steps, 2 for the impact and 1 at end, which is 8, plus any from
            // dealt damage.
            ability.targetAvatar.charge.Gain(hits * amount);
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
        /// Fires on every step, so longer travel yields more charge. The step count is ignored.
        /// </summary>
        public async Task OnProjectileTakeStep(Projectile projectile, int stepCount, MovePath path)
        {
            Gain(1);
        }

        public async Task OnAbilityStart()
        {
            Gain(1);
        }

        public async Task OnAbilityEnd()
        {
            Gain(1);
        }

        public override Variable GetVariable(string variableName)
        {
            if (variableName == "charge") return new Variable(amount, amount);

            return base.GetVariable(variableName);
        }
    }
}

/*
 * Damages the casting avatar's own entity by healthLoss at the start of the ability and on each
 * projectile impact. The source passed to Entity.Damage differs between the two.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class LoseHealthEffect : PlayerAbilityEffect, IProjectileImpact, IAbilityStart
    {
        public int healthLoss = 1;
        /// <summary>
        /// Passed straight to Entity.Damage together with a null impact record.
        /// </summary>
        public bool ignoreBlock = false;

        private async Task Damage(Entity target, IDamageDealer source)
        {
            await target.Damage(healthLoss, source, null, ignoreBlock);
        }

        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            // On impact, the projectile's entity is named as the damage source.
            await Damage(ability.targetAvatar.entity, projectile.entity);
        }

        public async Task OnAbilityStart()
        {
            // At start there is no projectile yet, so the avatar's entity is passed as its own
            // source.
            await Damage(ability.targetAvatar.entity, ability.targetAvatar.entity);
        }
    }
}

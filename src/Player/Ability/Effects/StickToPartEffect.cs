/*
 * On impact, pins the projectile to the first living entity it hit. It moves the projectile to the
 * impact point and parents it to that entity's transform, so it follows the entity. A detach
 * component is reused if present or added if not, and is told which object the projectile is on.
 */
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Pickups;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Effects
{
    public class StickToPartEffect : PlayerAbilityEffect, IProjectileImpact
    {
        private void Attach(Projectile projectile, ImpactRecord impact)
        {
            // The first living hit entity holds the projectile; with none, the projectile is left
            // as it is.
            var hitEntity = impact.hitEntities.
                FirstOrDefault(e => e.isAlive);
            
            // Only the reparenting depends on a living target; the component lookup below needs
            // the chosen entity.
            if (hitEntity != null)
            {
                projectile.transform.position = impact.pos;
                projectile.transform.SetParent(hitEntity.transform);

                if (projectile.TryGetComponent<DetachOnParentDie>(out var detach))
                {
                    detach.OnAttachToObject(hitEntity);
                }
                else
                {
                    projectile
                        .gameObject
                        .AddComponent<DetachOnParentDie>()
                        .OnAttachToObject(hitEntity);
                }
            }
        }
        public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
        {
            Attach(projectile, impact);
        }
    }
}

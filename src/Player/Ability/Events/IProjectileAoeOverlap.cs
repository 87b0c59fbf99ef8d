/*
 * Async hook given a projectile and the list of entities its area overlapped.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BeastBreaker.Player.Ability.Events
{
    public interface IProjectileAoeOverlap
    {
        Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities);
    }
}

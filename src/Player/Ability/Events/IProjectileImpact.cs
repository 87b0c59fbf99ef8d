/*
 * Async hook given the projectile, its ImpactRecord and the current MovePath.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Events
{
    public interface IProjectileImpact
    {
        Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path);
    }
}

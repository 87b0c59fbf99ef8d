/*
 * Async hook given the projectile, a step count and the MovePath so far.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Events
{
    public interface IProjectileTakeStep
    {
        Task OnProjectileTakeStep(Projectile projectile, int stepCount, MovePath path);
    }
}

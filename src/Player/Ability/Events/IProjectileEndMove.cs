/*
 * Async hook given a projectile and its MovePath; returns an awaitable Task.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Events
{
    public interface IProjectileEndMove
    {
        Task OnProjectileEndMove(Projectile projectile, MovePath path);
    }
}

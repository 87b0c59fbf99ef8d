/*
 * Async hook given the projectile and the ImpactRecord of damage dealt.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;

namespace BeastBreaker.Player.Ability.Events
{
    public interface IDealtDamage
    {
        Task OnDealtDamage(Projectile projectile, ImpactRecord impact);
    }
}

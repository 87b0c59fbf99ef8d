/*
 * Async hook with no arguments; returns a Task callers can await.
 */
using System.Threading.Tasks;

namespace BeastBreaker.Player.Ability.Events
{
    public interface IAbilityEnd
    {
        public Task OnAbilityEnd();
    }
}

/*
 * At ability start, shuffles the spread of the target avatar's spellbook weapon and waits until
 * the shuffle is done.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Player.Weapons;

namespace BeastBreaker.Player.Ability.Effects
{
    public class ShuffleSpellbookEffect : PlayerAbilityEffect, IAbilityStart
    {
        public async Task OnAbilityStart()
        {
            var spellbook = ability.targetAvatar.weapon as SpellbookViewController;
            await spellbook.ShuffleSpread(true);
        }
    }

}

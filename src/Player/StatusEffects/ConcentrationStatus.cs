/*
 * While active, makes every ability of the avatar's weapon free by setting its charge cost to
 * zero. Each time an ability with a nonzero base charge cost starts, one stack is spent, and the
 * effect removes itself when no stacks remain.
 */
using BeastBreaker.Records;
using System.Threading.Tasks;

namespace BeastBreaker.Player.StatusEffects
{
    public class ConcentrationStatus : StatusEffect
    {
        protected override void StartListeners()
        {
            foreach (var ability in avatar.weapon.playerAbilities)
            {
                ability.chargeCost.SetAmount(0);
            }

            avatar.onAbilityStart += OnAbilityStart;
        }

        protected override void StopListeners()
        {
            foreach (var ability in avatar.weapon.playerAbilities)
            {
                // On removal, each cost goes back to its start amount.
                ability.chargeCost.SetAmount(ability.chargeCost.startAmount);
            }

            avatar.onAbilityStart -= OnAbilityStart;
        }

        private async Task OnAbilityStart(Ability.PlayerAbility ability)
        {
            if (ability.baseChargeCost > 0)
            {
                value.Lose(1);
                if (value.isEmpty)
                    avatar.RemoveStatusEffect(this);
            }
        }
    }
}

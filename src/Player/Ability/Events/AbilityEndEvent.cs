/*
 * Event that relays the avatar's ability-end notifications to its IAbilityEnd effects, attaching
 * and detaching alongside the base listener calls and skipping effects whose conditions fail.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Player.Ability;


namespace BeastBreaker.Player.Ability.Events
{
	public class AbilityEndEvent : PlayerAbilityEvent<IAbilityEnd>
	{
		public override void StartListeners()
		{
			base.StartListeners();
			ability.targetAvatar.onAbilityEnd += OnAbilityEnd;
		}

		public override void StopListeners()
		{
			base.StopListeners();
			ability.targetAvatar.onAbilityEnd -= OnAbilityEnd;
		}

		private async Task OnAbilityEnd(PlayerAbility ability)
		{
			// This ability is the handler's parameter, the one the avatar reports as ended, not
			// the field; projectile and impact are null.
			CheckConditionData conditionData = new CheckConditionData(ability, null, null);
			foreach (var effect in effects)
			{
				if (!((effect as PlayerAbilityEffect).CheckConditions(conditionData)))
				{
					continue;
				}
				await effect.OnAbilityEnd();
			}
		}
	}
}

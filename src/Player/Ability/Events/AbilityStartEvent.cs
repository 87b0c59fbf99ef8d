/*
 * Event that relays the avatar's ability-start notifications to its IAbilityStart effects,
 * attaching and detaching alongside the base listener calls and skipping effects whose conditions
 * fail.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Player.Ability;

namespace BeastBreaker.Player.Ability.Events
{
	public class AbilityStartEvent : PlayerAbilityEvent<IAbilityStart>
	{
		public override void StartListeners()
		{
			base.StartListeners();
			ability.targetAvatar.onAbilityStart += OnAbilityStart;
		}

		public override void StopListeners()
		{
			base.StopListeners();
			ability.targetAvatar.onAbilityStart -= OnAbilityStart;
		}

		private async Task OnAbilityStart(PlayerAbility ability)
		{
			// This ability is the handler's parameter, the one the avatar reports as started, not
			// the field; projectile and impact are null.
			CheckConditionData conditionData = new CheckConditionData(ability, null, null);
			foreach (var effect in effects)
			{
				if (!((effect as PlayerAbilityEffect).CheckConditions(conditionData)))
				{
					continue;
				}
				await effect.OnAbilityStart();
			}
		}
	}
}

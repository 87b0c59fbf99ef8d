/*
 * Event that subscribes to this ability's own dealt-damage notification and forwards each
 * projectile and impact to the IDealtDamage effects whose conditions pass, awaiting each in order.
 * Unlike the avatar-level events, the condition data carries both the projectile and the impact.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Player.Ability;

namespace BeastBreaker.Player.Ability.Events
{
	public class DealtDamageEvent : PlayerAbilityEvent<IDealtDamage>
	{
		public override void StartListeners()
		{
			base.StartListeners();
			ability.onDealtDamage += OnDealtDamage;
		}

		public override void StopListeners()
		{
			base.StopListeners();
			ability.onDealtDamage -= OnDealtDamage;
		}

		private async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
		{
			CheckConditionData conditionData = new CheckConditionData(ability, projectile, impact);
			foreach (var effect in effects)
			{
				if (!((effect as PlayerAbilityEffect).CheckConditions(conditionData)))
				{
					continue;
				}
				await effect.OnDealtDamage(projectile, impact);
			}
		}
	}
}

/*
 * Event that hooks each added projectile's per-step notification and forwards the step count and
 * path to IProjectileTakeStep effects whose conditions pass. Conditions see the projectile but a
 * null impact; effects are awaited one at a time.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Player.Ability;

namespace BeastBreaker.Player.Ability.Events
{
	public class ProjectileTakeStepEvent : PlayerAbilityEvent<IProjectileTakeStep>
	{
		public override void OnProjectileAdded(Projectile projectile)
		{
			projectile.onTakeStep += OnProjectileTakeStep;
		}

		public override void OnProjectileRemoved(Projectile projectile)
		{
			projectile.onTakeStep -= OnProjectileTakeStep;
		}

		private async Task OnProjectileTakeStep(Projectile projectile, int stepCount, MovePath path)
		{
			CheckConditionData conditionData = new CheckConditionData(ability, projectile, null);
			foreach (var effect in effects)
			{
				if (!((effect as PlayerAbilityEffect).CheckConditions(conditionData)))
				{
					continue;
				}
				await effect.OnProjectileTakeStep(projectile, stepCount, path);
			}
		}
	}
}

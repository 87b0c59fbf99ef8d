/*
 * Event that hooks each added projectile's end-of-move notification and passes the projectile and
 * its path to IProjectileEndMove effects whose conditions pass. Condition data carries the
 * projectile and a null impact; effects are awaited one after another in list order.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Player.Ability;


namespace BeastBreaker.Player.Ability.Events
{
	public class ProjectileEndMoveEvent : PlayerAbilityEvent<IProjectileEndMove>
	{
		public override void OnProjectileAdded(Projectile projectile)
		{
			projectile.onEndMove += OnProjectileEndMove;
		}

		public override void OnProjectileRemoved(Projectile projectile)
		{
			projectile.onEndMove -= OnProjectileEndMove;
		}

		private async Task OnProjectileEndMove(Projectile projectile, MovePath path)
		{
			CheckConditionData conditionData = new CheckConditionData(ability, projectile, null);
			foreach (var effect in effects)
			{
				if (!((effect as PlayerAbilityEffect).CheckConditions(conditionData)))
				{
					continue;
				}
				await effect.OnProjectileEndMove(projectile, path);
			}
		}
	}
}

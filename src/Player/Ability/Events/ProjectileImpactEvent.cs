/*
 * Event that hooks each added projectile's impact notification, unhooks it on removal, and
 * forwards the impact and move path to each IProjectileImpact effect whose conditions pass against
 * that projectile and impact. Effects run sequentially, each awaited before the next.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Player.Ability;


namespace BeastBreaker.Player.Ability.Events
{
	public class ProjectileImpactEvent : PlayerAbilityEvent<IProjectileImpact>
	{
		public override void OnProjectileAdded(Projectile projectile)
		{
			projectile.onImpact += OnProjectileImpact;
		}

		public override void OnProjectileRemoved(Projectile projectile)
		{
			projectile.onImpact -= OnProjectileImpact;
		}

		private async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
		{
			CheckConditionData conditionData = new CheckConditionData(ability, projectile, impact);
			foreach (var effect in effects)
			{
				if (!((effect as PlayerAbilityEffect).CheckConditions(conditionData)))
				{
					continue;
				}
				await effect.OnProjectileImpact(projectile, impact, path);
			}
		}
	}
}

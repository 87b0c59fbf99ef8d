/*
 * Event that hooks each added projectile's area-spawn notification, unhooks it on removal, and
 * passes the spawned area to IProjectileAoeSpawn effects whose conditions pass.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Player.Ability;


namespace BeastBreaker.Player.Ability.Events
{
	public class ProjectileAoeSpawnEvent : PlayerAbilityEvent<IProjectileAoeSpawn>
	{
		public override void OnProjectileAdded(Projectile projectile)
		{
			projectile.onAoeSpawn += OnProjectileAoeSpawn;
		}

		public override void OnProjectileRemoved(Projectile projectile)
		{
			projectile.onAoeSpawn -= OnProjectileAoeSpawn;
		}

		private async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect areaOfEffect)
		{
			// A spawn has no impact of its own, so one is built from the projectile's position,
			// its move direction twice, the reversed direction and the area's entity count, then
			// filled with those entities for condition checks.
			ImpactRecord impact = new ImpactRecord(projectile, projectile.transform.position, projectile.moveDir, projectile.moveDir, -projectile.moveDir, areaOfEffect.entities.Count, false, false);
			foreach (var entity in areaOfEffect.entities)
			{
				impact.AddEntity(entity);
			}
			CheckConditionData conditionData = new CheckConditionData(ability, projectile, impact);
			foreach (var effect in effects)
			{
				if (!((effect as PlayerAbilityEffect).CheckConditions(conditionData)))
				{
					continue;
				}
				await effect.OnProjectileAoeSpawn(projectile, areaOfEffect);
			}
		}
	}
}

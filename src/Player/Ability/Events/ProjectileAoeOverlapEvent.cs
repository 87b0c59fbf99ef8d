/*
 * Event that hooks each projectile as it is added and unhooks it when removed, relaying
 * area-of-effect overlaps to IProjectileAoeOverlap effects. Effects receive the raw entity list,
 * while condition checks see a synthesized impact.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Player.Ability;


namespace BeastBreaker.Player.Ability.Events
{
	public class ProjectileAoeOverlapEvent : PlayerAbilityEvent<IProjectileAoeOverlap>
	{
		public override void OnProjectileAdded(Projectile projectile)
		{
			projectile.onAoeOverlap += OnProjectileAoeOverlap;
		}

		public override void OnProjectileRemoved(Projectile projectile)
		{
			projectile.onAoeOverlap -= OnProjectileAoeOverlap;
		}

		private async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
		{
			// An overlap has no impact of its own, so one is built from the projectile's position,
			// its move direction twice, the reversed direction and the hit count, then filled with
			// the hit entities.
			ImpactRecord impact = new ImpactRecord(projectile, projectile.transform.position, projectile.moveDir, projectile.moveDir, -projectile.moveDir, hitEntities.Count, false, false);
			foreach (var entity in hitEntities)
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
				await effect.OnProjectileAoeOverlap(projectile, hitEntities);
			}
		}
	}
}

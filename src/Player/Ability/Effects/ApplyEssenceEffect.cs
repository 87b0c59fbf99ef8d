/*
 * Effect that passes each entity touched by a projectile to the avatar's essence, whichever of the
 * impact, damage, area-overlap or area-spawn events fired it. All four handlers funnel into Apply,
 * which does nothing when the avatar has no essence.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
	public class ApplyEssenceEffect : PlayerAbilityEffect, IProjectileImpact, IDealtDamage, IProjectileAoeOverlap, IProjectileAoeSpawn
	{
		private async Task Apply(Projectile projectile, List<Entity> entities)
		{
			if (ability.targetAvatar.essence == null)
				return;

			// Entities are handled one at a time, each awaited before the next, so essence
			// applications run in list order.
			foreach (var entity in entities)
			{
				await ability.targetAvatar.essence.Apply(projectile, entity);
			}
		}

		public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
		{
			await Apply(projectile, impact.hitEntities);
		}

		public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
		{
			await Apply(projectile, hitEntities);
		}

		public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
		{
			await Apply(projectile, impact.hitEntities);
		}

		public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
		{
			await Apply(projectile, aoe.entities);
		}
	}
}

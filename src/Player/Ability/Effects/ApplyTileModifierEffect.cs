/*
 * Effect that attaches one instance of a tile modifier prefab to each living hit entity that has a
 * BeastBreakable. All four event handlers pass their entity list to Apply; entities without a
 * BeastBreakable, dead entities, and ones already carrying this prefab are skipped, so repeated
 * hits don't stack copies.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Battle.TileModifiers;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
	public class ApplyTileModifierEffect : PlayerAbilityEffect, IProjectileImpact, IDealtDamage, IProjectileAoeOverlap, IProjectileAoeSpawn
	{
		[SerializeField] private TileModifier tileModifierPrefab;

		private async Task Apply(List<Entity> entities)
		{
			foreach (var entity in entities)
			{
				var breakable = entity.GetComponent<BeastBreakable>();

				if (breakable == null || !entity.isAlive)
					continue;

				if (breakable.HasTileModifier(tileModifierPrefab))
					continue;

				// The instance is parented to the entity with instantiateInWorldSpace false, so
				// the prefab's own transform is applied relative to the entity.
				var modifier = Instantiate(tileModifierPrefab, entity.transform, false);
				breakable.AddTileModifier(modifier);
			}
		}

		public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
		{
			await Apply(impact.hitEntities);
		}

		public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
		{
			await Apply(hitEntities);
		}

		public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
		{
			await Apply(impact.hitEntities);
		}

		public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
		{
			await Apply(aoe.entities);
		}
	}
}

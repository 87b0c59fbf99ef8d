/*
 * Effect that adds buildup of one condition type to the fight's beast whenever damage, impact,
 * area spawn or area overlap fires, regardless of which entities were hit. AddCondition picks the
 * amount and awaits the beast's buildup call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
	public class BuildupConditionEffect : PlayerAbilityEffect, IDealtDamage, IProjectileImpact, IProjectileAoeSpawn, IProjectileAoeOverlap
	{
		public BeastConditionType conditionType;
		public enum AmountMode
		{
			Fixed,
			LevelRelative
		}
		public AmountMode amountMode = AmountMode.Fixed;

		[ShowIfEnum("amountMode", new[] { "Fixed" })]
		public int buildupAmountFixed = 1;

		[ShowIfEnum("amountMode", new[] { "LevelRelative" })]
		public float buildupAmountRelative = 1.0f;

		private async Task AddCondition()
		{
			int amount = 0;
			switch (amountMode)
			{
				case AmountMode.Fixed:
					amount = buildupAmountFixed;
					break;
				case AmountMode.LevelRelative:
					// Level is divided, not multiplied, by buildupAmountRelative, then floored;
					// e.g. level 7 with 2.0 gives 3.5, floored to 3, while 0.5 gives 14.
					amount = Mathf.FloorToInt((int) FightManager.I.beast.stats.level / buildupAmountRelative);
					break;
				// An unhandled mode leaves the amount at 0, which is still passed to the beast.
				default:
					break;
			}
			await FightManager.I.beast.AddConditionBuildup(conditionType, amount);
		}

		public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
		{
			await AddCondition();
		}

		public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
		{
			await AddCondition();
		}

		public async Task OnProjectileAoeOverlap(Projectile projectile, List<Entity> hitEntities)
		{
			await AddCondition();
		}

		public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
		{
			await AddCondition();
		}
	}
}

/*
 * Effect that adds a status effect to the player avatar itself, not to hit entities, whenever any
 * of its six subscribed events fires. The value comes from a fixed number, the avatar's current
 * block, or one of the beast's stats, and is then scaled by the multiplier and floored.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Records;
using BeastBreaker.Shared;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
	public class ApplyPlayerStatusEffect : PlayerAbilityEffect, IProjectileImpact, IDealtDamage, IProjectileAoeOverlap, IProjectileAoeSpawn, IAbilityStart, IAbilityEnd
	{
		public StatusEffect statusEffectPrefab;

		public enum ValueMode
		{
			Fixed,
			Block,
			BeastStat
		}

		public ValueMode valueMode = ValueMode.Fixed;

		[ShowIfEnum("valueMode", new[] { "Fixed" })]
		public int value = 1;
		[ShowIfEnum("valueMode", new[] { "BeastStat" })]
		public BeastStat stat;
		public float multiplier = 1.0f;

		private async Task Apply()
		{
			int finalValue = 0;
			switch (valueMode)
			{
				case ValueMode.Fixed:
					finalValue = value;
					break;
				case ValueMode.Block:
					finalValue = ability.targetAvatar.entity.block.amount;
					break;
				case ValueMode.BeastStat:
					// A stat outside these three cases leaves finalValue at 0.
					switch (stat)
					{
						case BeastStat.Strength:
							finalValue = (int) FightManager.I.beast.stats.strength;
							break;
						case BeastStat.Defense:
							finalValue = (int) FightManager.I.beast.stats.defense;
							break;
						case BeastStat.Aggro:
							finalValue = (int) FightManager.I.beast.stats.aggro;
							break;
					}

					break;
			}

			// Scaling happens after the mode is resolved; e.g. block 7 with multiplier 0.5 gives
			// 3.5, floored to 3.
			finalValue = Mathf.FloorToInt(finalValue * multiplier);

			ability.targetAvatar.AddStatusEffect(statusEffectPrefab, finalValue);
		}

		/// <summary>
		/// The event arguments are ignored; every handler applies the same value to the avatar.
		/// </summary>
		public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
		{
			await Apply();
		}

		public async Task OnProjectileAoeOverlap(Projectile projectile, System.Collections.Generic.List<Entity> hitEntities)
		{
			await Apply();
		}

		public async Task OnDealtDamage(Projectile projectile, ImpactRecord impact)
		{
			await Apply();
		}

		public async Task OnProjectileAoeSpawn(Projectile projectile, AreaOfEffect aoe)
		{
			await Apply();
		}

		public async Task OnAbilityStart()
		{
			await Apply();
		}

		public async Task OnAbilityEnd()
		{
			await Apply();
		}
	}
}

/*
 * Effect that removes block from the player's own entity, either all of it or a fixed amount, when
 * the ability starts or one of its projectiles impacts.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.Ability.Effects
{
	public class ConsumeBlockEffect : PlayerAbilityEffect, IProjectileImpact, IAbilityStart
	{
		public bool consumeAll = false;
		[HideIfBool("consumeAll")]
		public int amount = 1;

		private async Task Damage(Entity target, IDamageDealer source)
		{
			// consumeAll takes priority; amount is then ignored.
			if (consumeAll)
				target.block.LoseAll();
			else
				target.block.Lose(amount);
		}

		public async Task OnProjectileImpact(Projectile projectile, ImpactRecord impact, MovePath path)
		{
			await Damage(ability.targetAvatar.entity, projectile.entity);
		}

		public async Task OnAbilityStart()
		{
			await Damage(ability.targetAvatar.entity, ability.targetAvatar.entity);
		}

	}
}

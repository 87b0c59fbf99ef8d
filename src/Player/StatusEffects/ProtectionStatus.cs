/*
 * Blocks newly added negative status effects by chance. Each block removes that effect and spends
 * one point of this status, and it removes itself once the points run out.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Player.StatusEffects {
	public class ProtectionStatus : StatusEffect {
		[Range(0f, 1f)]
		public float preventChance = 0.5f;

		protected override void StartListeners() {
			avatar.onStatusEffectAdded += OnStatusEffectAdded;
		}

		protected override void StopListeners() {
			avatar.onStatusEffectAdded -= OnStatusEffectAdded;
		}

		private async Task OnStatusEffectAdded(StatusEffect statusEffect) {
			if (statusEffect.effectType != EffectType.Negative) return;

			// Random.value lies in 0 to 1, so with preventChance 0.5 roughly half of negative
			// effects are blocked.
			if (Random.value > preventChance) return;

			PlayActivateSound();

			avatar.RemoveStatusEffect(statusEffect);

			value.Lose(1);
			if (value.isEmpty)
				avatar.RemoveStatusEffect(this);
		}
	}
}

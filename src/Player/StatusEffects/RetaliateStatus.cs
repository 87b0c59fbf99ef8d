/*
 * Damages every attacker of the Avatar's entity by this status's current value, and removes the
 * status when the next player turn starts.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.StatusEffects {
	public class RetaliateStatus : StatusEffect {
		protected override void StartListeners() {
			avatar.entity.onAttacked += OnAttacked;

			FightManager.I.onPlayerTurnStart += OnPlayerTurnStart;
		}

		protected override void StopListeners() {
			avatar.entity.onAttacked -= OnAttacked;

			// The fight manager may already be gone during teardown, so the unsubscribe is skipped
			// then.
			if (FightManager.I != null)
				FightManager.I.onPlayerTurnStart -= OnPlayerTurnStart;
		}

		private async Task OnAttacked(AttackRecord record) {
			PlayActivateSound();

			// The stamp appears at the attacker's position before the damage is dealt.
			SingletonManager<VoStampManager>.I.Stamp("RETALIATED", Color.cyan, record.attackingEntity.transform.position,
				VisualSettings.I.genericStamp, null);

			// The damage equals the current value, with the Avatar's entity as its source.
			await record.attackingEntity.Damage((int) value, avatar.entity, null);
		}

		private async Task OnPlayerTurnStart() {
			avatar.RemoveStatusEffect(this);
		}
	}
}

/*
 * Marks an attack on the Avatar's entity, then at the next player turn start grants the Avatar one
 * action above its maximum. The status loses one point each turn and removes itself when it runs
 * out.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Player.StatusEffects {
	public class RiposteStatus : StatusEffect {
		/// <summary>
		/// Set by any attack and cleared at the next turn start, so several attacks in one round
		/// still grant a single bonus.
		/// </summary>
		private bool wasAttacked;

		protected override void StartListeners() {
			avatar.entity.onAttacked += OnAttacked;

			FightManager.I.onPlayerTurnStart += OnPlayerTurnStart;
		}

		protected override void StopListeners() {
			avatar.entity.onAttacked -= OnAttacked;

			if (FightManager.I != null)
				FightManager.I.onPlayerTurnStart -= OnPlayerTurnStart;
		}

		private async Task OnAttacked(AttackRecord record) {
			wasAttacked = true;

			PlayActivateSound();

			SingletonManager<VoStampManager>.I.Stamp("RIPOSTE", Color.cyan, avatar.transform.position,
				VisualSettings.I.genericStamp, null);
		}

		private async Task OnPlayerTurnStart() {
			if (wasAttacked) {
				// The bonus action is granted as an amount of max plus one.
				avatar.actions.SetAmount(avatar.actions.max + 1);
				wasAttacked = false;
			}

			// The count drops each turn whether or not an attack happened.
			value.Lose(1);
			if (value.isEmpty)
				avatar.RemoveStatusEffect(this);
		}
	}
}

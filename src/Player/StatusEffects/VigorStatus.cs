/*
 * Adds one extra point of damage to each entity hit while the Avatar's ability is running,
 * spending one point of this status per extra hit.
 */
using System.Threading.Tasks;
using BeastBreaker.Player.Ability;
using BeastBreaker.Records;

namespace BeastBreaker.Player.StatusEffects {
	public class VigorStatus : StatusEffect {
		protected override void StartListeners() {
			// The damage hook exists only between ability start and end, so damage outside an
			// ability is not boosted.
			avatar.onAbilityStart += OnAvatarAbilityStart;
			avatar.onAbilityEnd += OnAvatarAbilityEnd;
		}

		protected override void StopListeners() {
			avatar.onAbilityStart -= OnAvatarAbilityStart;
			avatar.onAbilityEnd -= OnAvatarAbilityEnd;
		}

		private async Task OnAvatarAbilityStart(PlayerAbility ability) {
			ability.onDealtDamage += OnDealtDamage;
		}

		private async Task OnAvatarAbilityEnd(PlayerAbility ability) {
			ability.onDealtDamage -= OnDealtDamage;
		}

		private async Task OnDealtDamage(Projectile projectile, ImpactRecord impact) {
			// For example, with value 2 and hit entities at health 5, 1 and 4, the first and third
			// each take 1 damage. The second is skipped, and the status is removed after the
			// third.
			foreach (var hitEntity in impact.hitEntities) {
				// Make sure enemies still have a little bit of health left
				if (hitEntity.health <= 1) continue;

				PlayActivateSound();

				await hitEntity.Damage(1, projectile.entity, impact);

				value.Lose(1);

				// Once the value is empty the status removes itself and stops processing the
				// remaining entities.
				if (value.isEmpty) {
					avatar.RemoveStatusEffect(this);
					break;
				}
			}
		}
	}
}

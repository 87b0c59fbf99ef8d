/*
 * Provides the base for the components that carry out an ability's effects, with their gating
 * conditions. Each effect is initialized by its parent event, and this exposes the owning ability.
 * Before acting, an effect can test the condition components on its own GameObject, combining them
 * as all or any. Its damage helpers hit an entity and then report the damage to the ability, which
 * lets listeners to onDealtDamage react.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Resources;
using UnityEngine;

namespace BeastBreaker.Player.Ability {
	/// <summary>
	/// Carries the context a condition is tested against; projectile and impact stay null when
	/// there is none.
	/// </summary>
	public struct CheckConditionData {
		public readonly PlayerAbility ability;
		public readonly Projectile projectile;
		public readonly ImpactRecord impact;

		public CheckConditionData(PlayerAbility ability, Projectile projectile = null, ImpactRecord impact = null) {
			this.ability = ability;
			this.projectile = projectile;
			this.impact = impact;
		}
	}
	
	public abstract class PlayerAbilityEffect : MonoBehaviour {
		public enum ConditionMode {
			All,
			Any,
		}

		public ConditionMode conditionMode = ConditionMode.All;

		/// <summary>
		/// Set by the parent event during its Initialize; ability reads through it, so it is
		/// unusable before then.
		/// </summary>
		protected PlayerAbilityEvent parentEvent;

		// Effects just need to find one condition also on the object
		private PlayerAbilityEffectCondition[] conditions;

		protected PlayerAbility ability => parentEvent.ability;

		//--------------------------------------
		// Setup
		//--------------------------------------

		public void Initialize(PlayerAbilityEvent abilityEvent) {
			parentEvent = abilityEvent;

			// This needs to be done after all events/effects are loaded
			// so all the conditions can spawn correctly before any are queried
			conditions = GetComponents<PlayerAbilityEffectCondition>();
		}

		//--------------------------------------
		// Variables
		//--------------------------------------

		public virtual Variable GetVariable(string variableName) {
			// Effects that expose variables override this; the default warns and returns the -1
			// not-found sentinel.
			Debug.LogWarning(name + ": undefined variable '" + variableName + "' is not implemented.");
			return (Variable) (-1);
		}

		//--------------------------------------
		// Conditions
		//--------------------------------------

		public bool CheckConditions(CheckConditionData conditionData) {
			// With no conditions the result is true in both modes. Otherwise All starts true and
			// fails at the first false, while Any starts false and passes at the first true. For
			// example, Any with results false then true returns true at the second check.
			bool result = conditionMode == ConditionMode.All || conditions.Length == 0;

			for (int i = 0; i < conditions.Length; i++) {
				bool conditionMet = conditions[i].CheckCondition(conditionData);

				if (!conditionMet && conditionMode == ConditionMode.All) {
					result = false;
					break;
				} else if (conditionMet && conditionMode == ConditionMode.Any) {
					result = true;
					break;
				}
			}

			return result;
		}

		//--------------------------------------
		// Actions
		//--------------------------------------

		protected async Task DealDamage(int damage, Projectile projectile, ImpactRecord impact, Entity entity) {
			// The projectile's entity is passed as the source of the damage; the ability is
			// notified only after that damage call completes.
			await entity.Damage(damage, projectile.entity, impact);

			await ability.OnDealtDamage(damage, projectile, impact);
		}

		protected async Task DealDamage(int damage, Projectile projectile, ImpactRecord impact, List<Entity> targetEntities) {
			// Targets are damaged one after another, each awaited, in list order.
			foreach (var entity in targetEntities) {
				await DealDamage(damage, projectile, impact, entity);
			}
		}

		//--------------------------------------
		// Debug
		//--------------------------------------

		public bool IsParentValid() {
			// An effect is valid only when the nearest event at or above it expects effects of an
			// interface type that this effect implements.
			var parentAbilityEvent = GetComponentInParent<PlayerAbilityEvent>();
			return parentAbilityEvent != null && parentAbilityEvent.eventInterfaceType.IsInstanceOfType(this);
		}
	}
}

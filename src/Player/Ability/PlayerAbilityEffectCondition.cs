/*
 * Provides the base for conditions that gate ability effects, with a shared integer comparison for
 * subclasses.
 */
using UnityEngine;

namespace BeastBreaker.Player.Ability {
	public abstract class PlayerAbilityEffectCondition : MonoBehaviour {
		public enum CompareOp {
			Less = 0,
			LessOrEqual = 1,
			Greater = 2,
			GreaterOrEqual = 3,
			Equal = 4,
		}

		//--------------------------------------
		// Conditions
		//--------------------------------------
		public abstract bool CheckCondition(CheckConditionData conditionData);

		/// <summary>
		/// Evaluates "valueA op valueB"; Less with 2 and 5 returns true. An op outside the listed
		/// values returns true.
		/// </summary>
		protected bool Compare(CompareOp op, int valueA, int valueB) {
			switch (op) {
				case CompareOp.Equal: return valueA == valueB;
				case CompareOp.Less: return valueA < valueB;
				case CompareOp.LessOrEqual: return valueA <= valueB;
				case CompareOp.Greater: return valueA > valueB;
				case CompareOp.GreaterOrEqual: return valueA >= valueB;
				default: return true;
			}
		}
	}
}

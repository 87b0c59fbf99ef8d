/*
 * Counts four battle statistics: turns played, beast cores destroyed, conditions triggered and
 * pickups collected. Start hooks only the fight-start event. When the fight starts, the stats are
 * registered and handlers are attached to FightManager's round end, the beast's core death and
 * condition events, and the avatar's PickupCollector. Each handler adds 1 to its stat. OnDestroy
 * detaches all of them. Turns played is scored by a calculator that rewards finishing in fewer
 * than 15 turns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Pickups;
using BeastBreaker.Shared.StatTracking;
using UnityEngine;

namespace BeastBreaker.Battle
{
	public class BattleStatTracker : MonoBehaviour
	{
		private readonly StatTracker<BattleStatId> tracker = new StatTracker<BattleStatId>();
		/// <summary>
		/// Keeps each core from being counted twice if its death event fires again.
		/// </summary>
		private HashSet<BeastCore> destroyedCores = new HashSet<BeastCore>();
		/// <summary>
		/// Turns false once a core death finds the beast dead, which stops all later core counting.
		/// </summary>
		private bool wasBeastAlive = true;

		public IEnumerable<StatData> allStats => tracker.allStats;

		private void Start()
		{
			FightManager.I.onFightStart += OnFightStart;
		}

		private void OnDestroy()
		{
			// FightManager can already be gone at teardown, in which case nothing is detached.
			if (FightManager.I == null) return;
			FightManager.I.onFightStart -= OnFightStart;
			FightManager.I.onRoundEnd -= OnRoundEnd;
			FightManager.I.beast.onCoreDie -= OnBeastCoreDie;
			FightManager.I.beast.onGainCondition -= OnBeastConditionTriggered;
			FightManager.I.avatar.GetComponent<PickupCollector>().onPickupCollected -= OnPickupCollected;
		}

		private void OnFightStart()
		{
			// Only this stat gets a calculator; the other three pass null.
			tracker.RegisterStat(BattleStatId.TurnsPlayed, "Turns played", 0f, true, TurnsPlayedPercentageCalculator);
			tracker.RegisterStat(BattleStatId.CoresDestroyed, "Cores destroyed", 0.04f, true, null);
			tracker.RegisterStat(BattleStatId.ConditionTriggered, "Conditions triggered", 0.03f, true, null);
			tracker.RegisterStat(BattleStatId.PickupsCollected, "Pickups collected", 0f, false, null);
			FightManager.I.onRoundEnd += OnRoundEnd;
			FightManager.I.beast.onCoreDie += OnBeastCoreDie;
			FightManager.I.beast.onGainCondition += OnBeastConditionTriggered;
			FightManager.I.avatar.GetComponent<PickupCollector>().onPickupCollected += OnPickupCollected;
		}

		private async Task OnBeastCoreDie(BeastCore core)
		{
			// HashSet.Add returns false for a core already recorded.
			if (!destroyedCores.Add(core)) return;
			if (!wasBeastAlive) return;
			// The core whose death kills the beast is still counted below; only deaths after it
			// are ignored.
			if (!core.beast.isAlive)
			{
				wasBeastAlive = false;
			}
			tracker.ModifyStat(BattleStatId.CoresDestroyed, 1);
		}

		private async Task OnBeastConditionTriggered(BeastCondition condition)
		{
			tracker.ModifyStat(BattleStatId.ConditionTriggered, 1);
		}

		private async Task OnRoundEnd()
		{
			tracker.ModifyStat(BattleStatId.TurnsPlayed, 1);
		}

		private void OnPickupCollected(Pickup pickup)
		{
			tracker.ModifyStat(BattleStatId.PickupsCollected, 1);
		}

		/// <summary>
		/// Scores each turn short of 15 with a value that grows for earlier turns. Turn i (counting
		/// from 0) adds ceil((14 - i) × 0.25). With 12 turns played, over is 3, so the sum is 4 + 4
		/// + 3 = 11, giving 0.11. With 0 turns the sum is 32, giving 0.32. With 15 or more turns
		/// the result is 0.
		/// </summary>
		private static float TurnsPlayedPercentageCalculator(StatData statData)
		{
			var threshold = 15;
			var over = Mathf.Max(threshold - statData.amount, 0);
			var sum = 0;
			for (var i = 0; i < over; i++)
			{
				sum += Mathf.CeilToInt((threshold - (i + 1)) * 0.25f);
			}

			// The float divisor keeps the result fractional, so 11 becomes 0.11 rather than 0.
			return sum / 100f;
		}
	}
}

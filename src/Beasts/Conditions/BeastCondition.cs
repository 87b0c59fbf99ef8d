/*
 * Base for timed beast conditions. Awake binds to the Beast on the same object, creates the
 * duration Resource and counts it down at each beast end of turn. Once duration is no longer above
 * zero, the beast's buildup for this type is reset and the component destroys itself. OnDestroy
 * unhooks both the countdown and the subclass events.
 */
using System.Threading.Tasks;
using BeastBreaker.Resources;
using UnityEngine;

namespace BeastBreaker.Beasts.Conditions;

public abstract class BeastCondition : MonoBehaviour
{
	protected Beast beast;

	public abstract BeastConditionType conditionType { get; }

	public Resource duration { get; protected set; }

	public bool isFading => duration == 1;

	protected abstract void StartEvents();

	protected abstract void StopEvents();

	private void Awake()
	{
		beast = GetComponent<Beast>();
		duration = new Resource(2, -1);
		beast.onEndTurn += TickDownDuration;
		StartEvents();
	}

	private void OnDestroy()
	{
		beast.onEndTurn -= TickDownDuration;
		StopEvents();
	}

	public abstract Task ApplyInstantEffect();

	protected virtual async Task TickDownDuration()
	{
		duration.Lose();
		if (!(duration > 0))
		{
			await beast.ResetConditionBuildup(conditionType);
			Object.Destroy(this);
		}
	}
}

/*
 * Anger condition: when applied it raises the beast's aggro by one through Gain. It has no ongoing
 * hooks.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Beasts.Conditions;

public class AngerCondition : BeastCondition
{
	public override BeastConditionType conditionType => BeastConditionType.Anger;

	protected override void StartEvents()
	{
	}

	protected override void StopEvents()
	{
	}

	public override async Task ApplyInstantEffect()
	{
		Debug.Log("beep?");
		base.beast.stats.aggro.Gain();
	}
}

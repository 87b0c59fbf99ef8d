/*
 * Scar condition: when applied it lowers defense by one, and only while defense is above one, so
 * it never goes below one.
 */
using System.Threading.Tasks;

namespace BeastBreaker.Beasts.Conditions;

public class ScarCondition : BeastCondition
{
	public override BeastConditionType conditionType => BeastConditionType.Scar;

	protected override void StartEvents()
	{
	}

	protected override void StopEvents()
	{
	}

	public override async Task ApplyInstantEffect()
	{
		if (base.beast.stats.defense > 1)
		{
			base.beast.stats.defense.Lose();
		}
	}
}

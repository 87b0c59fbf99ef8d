/*
 * Slow condition with no instant effect and no hooks. Only its type and the base duration handling
 * act.
 */
using System.Threading.Tasks;

namespace BeastBreaker.Beasts.Conditions;

public class SlowCondition : BeastCondition
{
	public override BeastConditionType conditionType => BeastConditionType.Slow;

	protected override void StartEvents()
	{
	}

	protected override void StopEvents()
	{
	}

	public override async Task ApplyInstantEffect()
	{
	}
}

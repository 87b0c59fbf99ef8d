/*
 * Weak condition: while it is present, every beast attack, inactive ones included, deals half
 * damage. When it is applied it also lowers strength by one, never below one.
 */
using System.Threading.Tasks;

namespace BeastBreaker.Beasts.Conditions;

public class WeakCondition : BeastCondition
{
	public override BeastConditionType conditionType => BeastConditionType.Weak;

	protected override void StartEvents()
	{
		BeastAttack[] attacks = base.beast.transform.GetComponentsInChildren<BeastAttack>(includeInactive: true);
		foreach (BeastAttack beastAttack in attacks)
		{
			beastAttack.damageModifier = 0.5f;
		}
	}

	protected override void StopEvents()
	{
		BeastAttack[] attacks = base.beast.transform.GetComponentsInChildren<BeastAttack>(includeInactive: true);
		foreach (BeastAttack beastAttack in attacks)
		{
			// Sets the modifier to 1 rather than restoring an earlier value.
			beastAttack.damageModifier = 1f;
		}
	}

	public override async Task ApplyInstantEffect()
	{
		if (base.beast.stats.strength > 1)
		{
			base.beast.stats.strength.Lose();
		}
	}
}

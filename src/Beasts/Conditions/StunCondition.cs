/*
 * Stun condition: hides every beast attack and awaits the beast's stun handling. It then syncs
 * physics transforms so colliders match any moved parts before the avatar leaves overlaps.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Beasts.Conditions;

public class StunCondition : BeastCondition
{
	public override BeastConditionType conditionType => BeastConditionType.Stun;

	protected override void StartEvents()
	{
	}

	protected override void StopEvents()
	{
	}

	public override async Task ApplyInstantEffect()
	{
		foreach (BeastAttack attack in base.beast.GetAllAttacks())
		{
			attack.Hide();
		}
		await base.beast.OnStunned();
		Physics2D.SyncTransforms();
		await FightManager.I.avatar.LeaveOverlap();
	}
}

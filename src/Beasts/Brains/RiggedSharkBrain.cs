/*
 * Turn logic for a shark beast. PlanTurn picks a named attack from where the avatar stands and
 * which cores survive. SetupTurn plays that attack's animation, mirrors it with the flip
 * constraint, regrows the attack's scale and arms an on-death trigger on it. ResolveTurn clears
 * any trigger still armed. Breaking that scale during the turn opens the attack and gives the
 * avatar one ammo and one action. A stun also clears the triggers. SetupTurn matches plan strings
 * literally, so both methods must use the same names.
 */
using System;
using System.Threading.Tasks;
using BeastBreaker.Animation;
using BeastBreaker.Arenas;
using BeastBreaker.Beasts.Conditions;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Brains;

public class RiggedSharkBrain : BeastBrain
{
	public FlipConstraint flipConstraint;

	[RequireReference]
	public Parts.BeastScale dorsalScale1;

	[RequireReference]
	public Parts.BeastCore coreBody1;

	[RequireReference]
	public Parts.BeastScale tailScale1;

	[RequireReference]
	public Parts.BeastCore coreTail;

	[RequireReference]
	public Parts.BeastScale dorsalScale2;

	[RequireReference]
	public Parts.BeastCore coreBody2;

	public override async Task PlanTurn()
	{
		// Checked in order: centre, then south half, then anywhere else. An avatar in the south
		// half but inside the centre region gets the centre plan. When the core tied to the chosen
		// attack is dead, the plan becomes Cross Attack.
		if (IsAvatarInArea(ArenaArea.CenterOfArena))
		{
			plan = (IsBeastPartAlive(coreBody2) ? "Center Snaps" : "Cross Attack");
		}
		else if (IsAvatarInArea(ArenaArea.SouthQuadrant))
		{
			plan = ((!IsBeastPartAlive(coreBody1)) ? "Cross Attack" : "Corner Bite");
		}
		else
		{
			plan = (IsBeastPartAlive(coreTail) ? "Tail Strike" : "Cross Attack");
		}
	}

	public override async Task SetupTurn()
	{
		// Both flips reset each turn so the previous plan's mirroring does not carry over.
		flipConstraint.data.flipHorizontal = false;
		flipConstraint.data.flipVertical = false;
		if (plan == "Corner Bite")
		{
			if (IsAvatarInArea(ArenaArea.EastQuadrant))
			{
				flipConstraint.data.flipHorizontal = true;
			}
			beast.animator.SetTrigger("Play Corner Bite");
			// The scale regrows only while its core lives. The trigger is armed either way.
			if (IsBeastPartAlive(coreBody1))
			{
				await RegenerateBeastPart(dorsalScale1);
			}
			// Fires when the scale dies and removes itself, so it pays out once.
			AddTrigger(dorsalScale1, async delegate
			{
				beast.animator.SetTrigger("Open Corner Bite");
				FightManager.I.avatar.ammo.Gain();
				FightManager.I.avatar.actions.Gain();
				RemoveTrigger(dorsalScale1);
			}, Tiles.TriggerCondition.OnDeath);
		}
		else if (plan == "Center Snaps")
		{
			beast.animator.SetTrigger("Play Center Snaps");
			if (IsBeastPartAlive(coreBody2))
			{
				await RegenerateBeastPart(dorsalScale2);
			}
			AddTrigger(dorsalScale2, async delegate
			{
				// Mirrors vertically and reuses the Corner Bite open animation trigger.
				flipConstraint.data.flipVertical = true;
				beast.animator.SetTrigger("Open Corner Bite");
				FightManager.I.avatar.ammo.Gain();
				FightManager.I.avatar.actions.Gain();
				RemoveTrigger(dorsalScale2);
			}, Tiles.TriggerCondition.OnDeath);
		}
		else if (plan == "Tail Strike")
		{
			if (IsAvatarInArea(ArenaArea.WestQuadrant))
			{
				flipConstraint.data.flipHorizontal = true;
			}
			beast.animator.SetTrigger("Play Tail Strike");
			if (IsBeastPartAlive(coreTail))
			{
				await RegenerateBeastPart(tailScale1);
			}
			AddTrigger(tailScale1, async delegate
			{
				beast.animator.SetTrigger("Open Tail Strike");
				FightManager.I.avatar.ammo.Gain();
				FightManager.I.avatar.actions.Gain();
				RemoveTrigger(tailScale1);
			}, Tiles.TriggerCondition.OnDeath);
		}
		else
		{
			// Cross Attack flips vertically only when the avatar is in the north-west. Every other
			// position flips horizontally.
			if (IsAvatarInArea(ArenaArea.WestQuadrant) && IsAvatarInArea(ArenaArea.NorthQuadrant))
			{
				flipConstraint.data.flipVertical = true;
			}
			else
			{
				flipConstraint.data.flipHorizontal = true;
			}
			beast.animator.SetTrigger("Play Cross Attack");
		}
	}

	public override async Task ResolveTurn()
	{
		// Drops unused triggers so breaking a scale after the turn gives nothing.
		RemoveAllTriggers();
	}

	protected override void OnGainCondition(BeastCondition condition)
	{
		if (condition is StunCondition)
		{
			RemoveAllTriggers();
		}
	}

	/// <summary>
	/// Each removal is guarded because a fired trigger has already removed itself.
	/// </summary>
	private void RemoveAllTriggers()
	{
		if (HasTrigger(dorsalScale1))
		{
			RemoveTrigger(dorsalScale1);
		}
		if (HasTrigger(dorsalScale2))
		{
			RemoveTrigger(dorsalScale2);
		}
		if (HasTrigger(tailScale1))
		{
			RemoveTrigger(tailScale1);
		}
	}
}

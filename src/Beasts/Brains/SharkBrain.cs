/*
 * Brain that keeps an attack state and lists of candidate trigger tiles for chomp, slash and
 * swipe. OnPostSetup copies tile into lastTriggerTile when the state is Chomp, Slash or Swipe, and
 * OnPreResolve clears it. This leaves lastTriggerTile set only between setup and resolve.
 */
using System.Collections.Generic;
using BeastBreaker.Arenas;
using BeastBreaker.Beasts.Tiles;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Brains;

public class SharkBrain : BeastBrain
{
	/// <summary>
	/// Only Chomp, Slash and Swipe record a trigger tile. None and Charge leave it untouched.
	/// </summary>
	private enum AttackState
	{
		None,
		Chomp,
		Slash,
		Swipe,
		Charge
	}

	[Header("Triggers")]
	public List<Tile> possibleChompTriggerTiles;

	public List<Tile> possibleSlashTriggerTiles;

	public List<Tile> possibleSwipeTriggerTiles;

	[Header("TriggerAreas")]
	public TriggerArea topTri;

	public TriggerArea rightTri;

	public TriggerArea bottomTri;

	public TriggerArea leftTri;

	[Header("Cores")]
	public Entity finCore;

	public Entity tailCore;

	private Tile lastTriggerTile = null;

	private Tile tile = null;

	private AttackState attackState = AttackState.None;

	protected override void OnPreSetup()
	{
	}

	protected override void OnPostSetup()
	{
		if (attackState == AttackState.Chomp)
		{
			lastTriggerTile = tile;
		}
		if (attackState == AttackState.Slash)
		{
			lastTriggerTile = tile;
		}
		if (attackState == AttackState.Swipe)
		{
			lastTriggerTile = tile;
		}
	}

	protected override void OnPreResolve()
	{
		if (lastTriggerTile != null)
		{
			lastTriggerTile = null;
		}
	}

	protected override void OnPostResolve()
	{
	}
}

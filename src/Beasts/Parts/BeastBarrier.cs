/*
 * Barrier part on its own layer and tag. It is made invulnerable in Awake, and it is hidden or
 * shown by toggling its tile's visuals and collision together.
 */
using UnityEngine;

namespace BeastBreaker.Beasts.Parts;

[DisallowMultipleComponent]
public class BeastBarrier : BeastPart
{
	protected override GameLayer layer => GameLayer.BeastBarrier;

	protected override string tag => "BeastBarrier";

	protected override void Awake()
	{
		base.Awake();
		base.entity.isInvulnerable = true;
	}

	private void OnDestroy()
	{
	}

	public void Hide()
	{
		base.tile.Hide();
		base.tile.DisableCollision();
	}

	public void Show()
	{
		base.tile.Show();
		base.tile.EnableCollision();
	}
}

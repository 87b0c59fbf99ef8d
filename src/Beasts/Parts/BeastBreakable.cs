/*
 * Damageable beast part with health, an optional essence effect, tile modifiers and a health
 * display. Setup sets max health to baseHealth plus GameManager's added difficulty. While enabled,
 * the display follows the entity and is shown or hidden along with the tile. Tile modifiers are
 * tracked by runtime type, so one of each type at most. TryRegrow asks subscribers whether the
 * part may regrow.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Battle.Essences;
using BeastBreaker.Battle.TileModifiers;
using BeastBreaker.Resources;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Parts;

public class BeastBreakable : BeastPart
{
	public int baseHealth = 10;

	[field: SerializeField]
	public EssenceEffect essenceEffect { get; private set; }

	[RequireReference]
	public BeastHealthDisplay healthDisplay;

	protected override GameLayer layer => GameLayer.BeastBreakable;

	protected override string tag => "BeastBreakable";

	public event Func<Task<bool>> onTryRegrow;

	public virtual void Setup()
	{
		base.entity.health.SetMax(baseHealth + GameManager.I.addedDifficulty);
	}

	protected virtual void OnEnable()
	{
		if (healthDisplay != null)
		{
			healthDisplay.WatchEntity(base.entity);
		}
		base.tile.onHide += OnHide;
		base.tile.onShow += OnShow;
	}

	protected virtual void OnDisable()
	{
		if (healthDisplay != null)
		{
			healthDisplay.StopWatchingEntity();
		}
		base.tile.onHide -= OnHide;
		base.tile.onShow -= OnShow;
	}

	/// <summary>
	/// A replaced effect's object is destroyed. Passing null just clears the effect.
	/// </summary>
	public void SetEssenceEffect(EssenceEffect effect)
	{
		if (essenceEffect != null)
		{
			UnityEngine.Object.Destroy(essenceEffect.gameObject);
		}
		essenceEffect = effect;
		if (essenceEffect != null)
		{
			essenceEffect.SetBeastPart(this);
		}
	}

	/// <summary>
	/// Keyed by type, so any modifier of an already-held class counts as present.
	/// </summary>
	private HashSet<Type> tileModifierTypes = new HashSet<Type>();

	public bool HasTileModifier(TileModifier modifier)
	{
		return tileModifierTypes.Contains(modifier.GetType());
	}

	public void AddTileModifier(TileModifier modifier)
	{
		Type type = modifier.GetType();
		// A duplicate type is ignored: the beast is not told and the modifier is not attached.
		if (tileModifierTypes.Add(type))
		{
			base.beast.OnTileModifierAdded(modifier);
			modifier.SetBeastPart(this);
		}
	}

	public void RemoveTileModifier(TileModifier modifier)
	{
		Type type = modifier.GetType();
		// The modifier's object is destroyed only if its type was recorded.
		if (tileModifierTypes.Remove(type))
		{
			base.beast.OnTileModifierRemoved(modifier);
			UnityEngine.Object.Destroy(modifier.gameObject);
		}
	}

	public void OnShow()
	{
		if (healthDisplay != null)
		{
			healthDisplay.gameObject.SetActive(value: true);
		}
	}

	public void OnHide()
	{
		if (healthDisplay != null)
		{
			healthDisplay.gameObject.SetActive(value: false);
		}
	}

	public async Task<bool> TryRegrow()
	{
		// With several subscribers, only the last handler's task is awaited and returned. With
		// none, regrowth is allowed.
		if (this.onTryRegrow != null)
		{
			return await this.onTryRegrow();
		}
		return true;
	}
}

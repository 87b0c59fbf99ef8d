/*
 * Core part tied to a bone among its parents. On death it tells the beast and kills the bone.
 * OnRegenerate revives the bone, then resurrects the entity. The death handler is attached only
 * while the part is enabled.
 */
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Beasts.Parts;

[DisallowMultipleComponent]
public class BeastCore : BeastBreakable
{
	public BeastBone bone { get; private set; }

	protected override GameLayer layer => GameLayer.BeastCore;

	protected override string tag => "BeastCore";

	protected override void Awake()
	{
		base.Awake();
		bone = GetComponentInParent<BeastBone>();
		if (bone == null)
		{
			Debug.LogError("ERROR: BeastCore requires a bone parent!", this);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		entity.onDie += OnDie;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		entity.onDie -= OnDie;
	}

	public void OnDie(DeathRecord record)
	{
		// With no beast, the bone is still killed.
		if (base.beast != null)
		{
			base.beast.OnCoreDie(this, record);
		}
		bone.Die(record);
	}

	public void OnRegenerate()
	{
		bone.Regenerate();
		entity.Resurrect();
	}
}

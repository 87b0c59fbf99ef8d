/*
 * Scale part that joins the beast's scale list on Awake and reports its death to the beast. It
 * reactivates its object when resurrected and can swap its tile to the beast's gold material and
 * back.
 */
using System.Threading.Tasks;
using BeastBreaker.Beasts.Appearance;
using BeastBreaker.Records;
using UnityEngine;

namespace BeastBreaker.Beasts.Parts;

[DisallowMultipleComponent]
public class BeastScale : BeastBreakable
{
	private BeastAppearance beastAppearance;

	protected override GameLayer layer => GameLayer.BeastScale;

	protected override string tag => "BeastScale";

	protected override void Awake()
	{
		base.Awake();
		// Hooked in Awake and removed in OnDestroy, so an inactive scale still hears resurrection
		// and OnResurrect can reactivate it.
		base.entity.onDie += OnDie;
		base.entity.onResurrect += OnResurrect;
		base.beast.allScales.Add(this);
		// Cached from the beast root so MakeGold can reach goldScaleMaterial.
		beastAppearance = base.beast.GetComponent<BeastAppearance>();
	}

	private void OnDestroy()
	{
		base.entity.onDie -= OnDie;
		base.entity.onResurrect -= OnResurrect;
	}

	private async Task OnDie(DeathRecord death)
	{
		if (base.beast != null)
		{
			await base.beast.OnScaleDestroyed(this);
		}
	}

	private void OnResurrect()
	{
		base.gameObject.SetActive(value: true);
	}

	public void MakeGold()
	{
		base.tile.OverrideMaterial(beastAppearance.goldScaleMaterial);
	}

	public void UnmakeGold()
	{
		base.tile.ResetMaterial();
	}
}

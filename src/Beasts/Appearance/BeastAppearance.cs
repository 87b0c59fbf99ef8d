/*
 * Pushes tile materials down to the beast's parts, with a separate inner/outer pair for scales,
 * barriers and cores. PropagateMaterials visits every child part of the given type. It adds a
 * BeastTileAppearance where one is missing and hands that component the materials, which then
 * decides what to apply. With applyOnStart set, Start does this for all three kinds.
 * BeastScale.MakeGold reads goldScaleMaterial.
 */
using UnityEngine;

namespace BeastBreaker.Beasts.Appearance;

public class BeastAppearance : MonoBehaviour
{
	[Tooltip("Should the materials be applied when the beast spawns")]
	public bool applyOnStart = true;

	public BeastTileMaterials scaleMaterials;

	public BeastTileMaterials barrierMaterials;

	public BeastTileMaterials coreMaterials;

	[Space(16f)]
	[RequireReference]
	public Material goldScaleMaterial;

	private void Start()
	{
		if (applyOnStart)
		{
			PropagateAllMaterials();
		}
		Debug.Assert(goldScaleMaterial != null, "Beast \"" + base.gameObject.name + "\" does not have goldScaleMaterial set!");
	}

	public void PropagateMaterials<T>(BeastTileMaterials materials) where T : Parts.BeastPart
	{
		foreach (T part in GetComponentsInChildren<T>())
		{
			if (part.TryGetComponent<BeastTileAppearance>(out var appearance))
			{
				appearance.OnPropagateMaterials(materials);
				continue;
			}
			BeastTileAppearance beastTileAppearance = part.gameObject.AddComponent<BeastTileAppearance>();
			beastTileAppearance.OnPropagateMaterials(materials);
		}
	}

	public void PropagateAllMaterials()
	{
		PropagateMaterials<Parts.BeastScale>(scaleMaterials);
		PropagateMaterials<Parts.BeastBarrier>(barrierMaterials);
		PropagateMaterials<Parts.BeastCore>(coreMaterials);
	}
}

/*
 * Sets materials on a tile's inner and outer meshes and regenerates each mesh after its material
 * changes.
 */
using BeastBreaker.Beasts.Tiles;
using UnityEngine;

namespace BeastBreaker.Beasts.Appearance;

[RequireComponent(typeof(Tile))]
public class BeastTileAppearance : MonoBehaviour
{
	public BeastTileMaterials materials;

	public void OnPropagateMaterials(BeastTileMaterials newMaterials)
	{
		Tile tile = GetComponent<Tile>();
		// A propagated material is applied only to a slot this component leaves null, so a
		// per-tile material wins over the beast-wide one. The applied material goes onto the mesh
		// only; materials keeps its null slots.
		if (materials == null)
		{
			materials = new BeastTileMaterials();
		}
		if (materials.innerMaterial == null && newMaterials.innerMaterial != null)
		{
			ApplyMaterial(tile.innerTile, newMaterials.innerMaterial);
		}
		// The outer mesh is touched only when the tile has one.
		if (materials.outerMaterial == null && newMaterials.outerMaterial != null && tile.hasOuterTile)
		{
			ApplyMaterial(tile.outerTile, newMaterials.outerMaterial);
		}
	}

	public void ApplyMaterials()
	{
		Tile tile = GetComponent<Tile>();
		ApplyMaterial(tile.innerTile, materials.innerMaterial);
		if (tile.hasOuterTile)
		{
			ApplyMaterial(tile.outerTile, materials.outerMaterial);
		}
	}

	private void ApplyMaterial(MeshGenerator tile, Material material)
	{
		tile.material = material;
		tile.Generate();
	}
}

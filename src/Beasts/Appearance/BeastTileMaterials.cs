/*
 * Serializable inner/outer material pair, used for beast-wide sets and per tile.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Beasts.Appearance;

[Serializable]
public class BeastTileMaterials
{
	public Material innerMaterial;

	public Material outerMaterial;
}

/*
 * Asset that groups brush definitions so they can be picked as one set.
 */
using UnityEngine;

namespace BeastBreaker.Arenas.Background;

[CreateAssetMenu(fileName = "NewBrushPalette", menuName = "Beast Breaker/Arena/Brush Palette", order = 0)]
public class ArenaBackgroundBrushPalette : ScriptableObject
{
	public ArenaBackgroundBrushDefinition[] brushes;
}

/*
 * Asset that pairs a set of sprites with the sprite-view prefab used to place them.
 */
using UnityEngine;

namespace BeastBreaker.Arenas.Background;

[CreateAssetMenu(fileName = "NewBrushDefinition", menuName = "Beast Breaker/Arena/Brush", order = 0)]
public class ArenaBackgroundBrushDefinition : ScriptableObject
{
	public Sprite[] sprites;

	public ArenaBackgroundSpriteView prefab;
}

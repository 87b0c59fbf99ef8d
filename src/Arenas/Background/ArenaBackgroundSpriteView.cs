/*
 * When initialized with a brush definition, gives the renderer one of that definition's sprites,
 * picked at random.
 */
using UnityEngine;

namespace BeastBreaker.Arenas.Background
{
	public class ArenaBackgroundSpriteView : MonoBehaviour
	{
		[SerializeField]
		private SpriteRenderer spriteRenderer;
	
		public void Initialize(ArenaBackgroundBrushDefinition definition)
		{
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Length - 1; with three sprites it is 0, 1 or 2.
			spriteRenderer.sprite = definition.sprites[Random.Range(0, definition.sprites.Length)];
		}
	}
}

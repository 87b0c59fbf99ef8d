/*
 * Holds a background object and a size. When the object is selected in the editor, it draws a
 * white outline of the arena that size would produce, using Arena.GetArenaDimensions so the
 * outline keeps the arena's aspect ratio.
 */
using UnityEngine;

namespace BeastBreaker.Arenas.Background;

public class ArenaBackground : MonoBehaviour
{
	public float size = 10000f;

	public GameObject backgroundObject;

	private void OnDrawGizmosSelected()
	{
		Vector2 arenaDimensions = Arena.GetArenaDimensions(size);
		float left = -arenaDimensions.x / 2f;
		float right = arenaDimensions.x / 2f;
		float top = arenaDimensions.y / 2f;
		float bottom = -arenaDimensions.y / 2f;
		Gizmos.color = Color.white;
		Gizmos.DrawLine(new Vector2(left, bottom), new Vector2(right, bottom));
		Gizmos.DrawLine(new Vector2(right, bottom), new Vector2(right, top));
		Gizmos.DrawLine(new Vector2(right, top), new Vector2(left, top));
		Gizmos.DrawLine(new Vector2(left, top), new Vector2(left, bottom));
	}
}

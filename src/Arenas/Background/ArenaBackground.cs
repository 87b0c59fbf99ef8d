using UnityEngine;

namespace BeastBreaker.Arenas.Background;

/// <summary>
/// Draws the arena outline for this size in the editor only.
/// </summary>
public class ArenaBackground : MonoBehaviour
{
	public float size = 10000f;

	public GameObject backgroundObject;

	private void OnDrawGizmosSelected()
	{
		Vector2 arenaDimensions = Arena.GetArenaDimensions(size);
		float num = (0f - arenaDimensions.x) / 2f;
		float num2 = arenaDimensions.x / 2f;
		float num3 = arenaDimensions.y / 2f;
		float num4 = (0f - arenaDimensions.y) / 2f;
		Gizmos.color = Color.white;
		Gizmos.DrawLine(new Vector2(num, num4), new Vector2(num2, num4));
		Gizmos.DrawLine(new Vector2(num2, num4), new Vector2(num2, num3));
		Gizmos.DrawLine(new Vector2(num2, num3), new Vector2(num, num3));
		Gizmos.DrawLine(new Vector2(num, num3), new Vector2(num, num4));
	}
}

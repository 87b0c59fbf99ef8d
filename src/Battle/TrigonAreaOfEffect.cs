/*
 * Turns three world points into a triangular area of effect. It builds an outline in the local
 * space of the AreaOfEffect's transform, generates the mesh from it and sets the collider's first
 * path to the same outline. The drawn and colliding shapes therefore match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.Battle
{
	[RequireComponent(typeof(AreaOfEffect))]
	public class TrigonAreaOfEffect : MonoBehaviour
	{
		public AreaOfEffect aoe { get; private set; }

		public MeshGenerator meshGenerator;
		public PolygonCollider2D polyCollider;

		private void Awake()
		{
			aoe = GetComponent<AreaOfEffect>();
		}

		public void SetPoints(List<Vector3> worldPoints)
		{
			// Only logs: fewer than three points fails at the indexing below, and any points past
			// the third are ignored.
			if (worldPoints.Count != 3) Debug.LogError($"Expecting 3 points, got {worldPoints.Count}");
			var outline = new List<Vector2>();
			// InverseTransformPoint gives AoE-local coordinates; storing them as Vector2 drops z.
			for (var i = 0; i < 3; i++) outline.Add(aoe.transform.InverseTransformPoint(worldPoints[i]));

			meshGenerator.outline = outline;
			meshGenerator.Generate();
			// Path 0 gets the same points as the mesh, so the hit area matches the drawn triangle.
			polyCollider.SetPath(0, outline.ToArray());
		}
	}
}

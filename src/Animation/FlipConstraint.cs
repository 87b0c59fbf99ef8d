using System;
using UnityEngine;

namespace BeastBreaker.Animation
{
	/// <summary>
	/// Mirrors a bone of a beast's rig: every frame the constrained object's local scale takes a
	/// negative x while flipHorizontal is set and a negative y while flipVertical is set.
	/// </summary>
	public class FlipConstraint : MonoBehaviour
	{
		[Serializable]
		public struct FlipData
		{
			public Transform constrainedObject;
			public bool flipHorizontal;
			public bool flipVertical;
		}

		[SerializeField]
		private FlipData m_Data;

		public ref FlipData data => ref m_Data;

		private void Update()
		{
			var scale = m_Data.constrainedObject.localScale;
			scale.x = Mathf.Abs(scale.x) * (m_Data.flipHorizontal ? -1 : 1);
			scale.y = Mathf.Abs(scale.y) * (m_Data.flipVertical ? -1 : 1);
			m_Data.constrainedObject.localScale = scale;
		}
	}
}

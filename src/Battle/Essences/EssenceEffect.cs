/*
 * Abstract base for effects attached to a beast part. SetBeastPart stores the part, places the
 * effect at the center of the part's tile shape and calls StartEvents. Destroying the effect calls
 * StopEvents.
 */
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.Tiles;
using UnityEngine;

namespace BeastBreaker.Battle.Essences
{
	public abstract class EssenceEffect : MonoBehaviour
	{
		protected BeastBreakable beastPart;

		public void SetBeastPart(BeastBreakable beastBreakable)
		{
			beastPart = beastBreakable;
			// Parented with worldPositionStays false, then moved in world space to the center of
			// the part's TileShape.
			transform.SetParent(beastPart.transform, false);
			var tileShape = beastPart.GetComponentInChildren<TileShape>();
			transform.position = tileShape.GetCenter();
			StartEvents();
		}

		private void OnDestroy()
		{
			// Runs even if SetBeastPart was never called, so StopEvents implementations must cope
			// with a null beastPart.
			StopEvents();
		}

		protected abstract void StartEvents();
		protected abstract void StopEvents();
	}
}

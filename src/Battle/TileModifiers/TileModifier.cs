/*
 * Abstract base for modifiers attached to a beast part. SetBeastPart stores the part, places the
 * modifier at the part's position and calls StartEvents. Destroying the modifier calls StopEvents.
 */
using BeastBreaker.Beasts.Parts;
using UnityEngine;

namespace BeastBreaker.Battle.TileModifiers
{
	public abstract class TileModifier : MonoBehaviour
	{
		protected BeastBreakable beastPart;
		
		public void SetBeastPart(BeastBreakable beastBreakable)
		{
			beastPart = beastBreakable;
			transform.SetParent(beastPart.transform, false);
			// Parented without keeping world position, then moved to the part's world position.
			transform.position = beastBreakable.transform.position;
			StartEvents();
		}

		private void OnDestroy()
		{
			// Can run before SetBeastPart, so StopEvents must handle a null beastPart.
			StopEvents();
		}

		protected abstract void StartEvents();
		protected abstract void StopEvents();
	}
}

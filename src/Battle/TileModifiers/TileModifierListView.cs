/*
 * A HUD list with one view per tile modifier type. SetBeast hides every view and subscribes to the
 * beast's type added and removed events. Those events show or hide the view whose prefab has
 * exactly that type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Parts;
using UnityEngine;

namespace BeastBreaker.Battle.TileModifiers
{
	public class TileModifierListView : MonoBehaviour
	{
		[SerializeField]
		private TileModifierView[] modifierViews;
		
		private Beast beast;

		public void SetBeast(Beast beast)
		{
			this.beast = beast;
			beast.onTileModifierTypeAdded += OnTileModifierAdded;
			beast.onTileModifierTypeRemoved += OnTileModifierRemoved;
			foreach (var modifierView in modifierViews)
			{
				// Every view starts hidden and appears only after an added event for its type.
				modifierView.Hide();
			}
		}

		private void OnDestroy()
		{
			// Guards against SetBeast never having been called.
			if (beast == null) return;
			beast.onTileModifierTypeAdded -= OnTileModifierAdded;
			beast.onTileModifierTypeRemoved -= OnTileModifierRemoved;
		}

		private async Task OnTileModifierAdded(Type type)
		{
			var view = GetView(type);
			// Types with no matching view are ignored.
			if (view == null) return;
			view.Show();
		}
		
		private async Task OnTileModifierRemoved(Type type)
		{
			var view = GetView(type);
			if (view == null) return;
			view.Hide();
		}

		private TileModifierView GetView(Type type)
		{
			// Takes the first match only, so a second view for the same type is never shown.
			return modifierViews.FirstOrDefault(x => x.IsModifierType(type));
		}
	}
}

/*
 * One icon in the modifier list. It matches its prefab's exact runtime type and shows a tooltip
 * while the pointer is over it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BeastBreaker.Battle.TileModifiers
{
	public class TileModifierView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private TileModifier tileModifierPrefab;

		[SerializeField]
		private GameObject tooltip;

		/// <summary>
		/// Exact Type equality: a subclass of the prefab's type does not match.
		/// </summary>
		public bool IsModifierType(Type type) => tileModifierPrefab.GetType() == type;

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			// Hiding also closes the tooltip, so the view does not reappear with the tooltip
			// already open.
			tooltip.gameObject.SetActive(false);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			tooltip.gameObject.SetActive(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			tooltip.gameObject.SetActive(false);
		}
	}
}

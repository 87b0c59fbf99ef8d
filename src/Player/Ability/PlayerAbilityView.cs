/*
 * UI button for one player ability: it shows the icon, colour, name, charge cost and step count,
 * forwards clicks to onClickAbility, and shows a hover detail popup. SetAbility binds the view and
 * subscribes to the charge cost's change event; ClearAbility removes that subscription and
 * unbinds. Update polls the step count each frame and rewrites the text only when the number
 * differs.
 */
using System;
using BeastBreaker.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.Player.Ability
{
	public class PlayerAbilityView : VoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public Action<PlayerAbility> onClickAbility;

		[RequireReference] public Image icon;
		[RequireReference] public Image background;
		[RequireReference] public Button button;
		[RequireReference] public Animator animator;
		[RequireReference] public ResourceView costView;
		[RequireReference] public GameObject costContainer;
		[RequireReference] public GameObject darkOverlay;
		[RequireReference] public TMP_Text textOverlay;
		[RequireReference] public TMP_Text stepCountField;

		[RequireReference] public PlayerAbilityDetailView popupPrefab;
		[RequireReference] public Transform hoverAttachPoint;

		public TMP_Text nameField;
		public TMP_Text keyHint;

		public PlayerAbility ability { get; private set; }
		private PlayerAbilityDetailView popup;
		/// <summary>
		/// Looked up on each access, so the popup attaches to whichever canvas currently contains
		/// this view.
		/// </summary>
		private Canvas canvas => GetComponentInParent<Canvas>();
		/// <summary>
		/// Last step count written to the field, used to skip text rewrites when nothing changed.
		/// </summary>
		private int showingSteps = 0;

		private void OnEnable()
		{
			// Paired with OnDisable so a disabled view stops receiving clicks and re-enabling
			// doesn't add the listener twice.
			button.onClick.AddListener(OnClickButton);
		}

		private void OnDisable()
		{
			button.onClick.RemoveListener(OnClickButton);
		}

		private void OnDestroy()
		{
			// The popup is parented to the canvas rather than to this view, so it has to be
			// destroyed explicitly.
			if (popup != null)
				Destroy(popup.gameObject);
		}

		private void Update()
		{
			if (ability == null)
				return;

			UpdateStepField();
		}

		public virtual void SetAbility(PlayerAbility ability)
		{
			this.ability = ability;
			this.ability.chargeCost.onChangeAmount += OnCostChange;

			if (nameField != null)
				nameField.text = this.ability.displayName;
			costView.SetResource(this.ability.chargeCost);
			// Forced so the text refreshes even when the new ability's step count equals the
			// previous one's.
			UpdateStepField(true);

			icon.sprite = ability.icon;
			background.color = ability.bgColor;

			SetDark(false);

			UpdateCost();
		}

		public void ClearAbility()
		{
			costView.ClearResource();
			ability.chargeCost.onChangeAmount -= OnCostChange;
			ability = null;
		}

		/// <summary>
		/// Indices 0 to 3 map to Q, W, E and R; any other index leaves the hint unchanged.
		/// </summary>
		public void SetKeyHint(int abilityIndex)
		{
			switch (abilityIndex)
			{
				case 0:
					keyHint.text = "Q";
					break;
				case 1:
					keyHint.text = "W";
					break;
				case 2:
					keyHint.text = "E";
					break;
				case 3:
					keyHint.text = "R";
					break;
				default:
					break;
			}
		}

		public void SetDark(bool isDark)
		{
			darkOverlay.SetActive(isDark);
		}

		private void UpdateStepField(bool forceUpdate = false)
		{
			int steps = (int) ability.GetSteps();
			if (showingSteps != steps || forceUpdate)
			{
				stepCountField.text = ability.GetSteps().GetDisplayString() + " steps";
				showingSteps = steps;
			}
		}

		private void OnCostChange(ResourceChangeRecord record)
		{
			UpdateCost();
		}

		private void UpdateCost()
		{
			// The cost badge shows only for a positive cost; zero hides it.
			costContainer.SetActive(ability.chargeCost.amount > 0);
		}

		private void OnClickButton()
		{
			onClickAbility?.Invoke(ability);
		}

		public void OnPointerEnter(PointerEventData pointerData)
		{
			SpawnPopup();
		}

		public void OnPointerExit(PointerEventData pointerData)
		{
			DismissPopup();
		}

		private void SpawnPopup()
		{
			if (ability == null)
				return;

			// The popup is built once and reused; each hover sets the view's current ability on it.
			if (popup == null)
			{
				popup = Instantiate(popupPrefab);
				popup.transform.SetParent(canvas.transform);
				popup.transform.localScale = Vector3.one;

				popup.hoverPopup.AttachTo(hoverAttachPoint);
			}

			popup.SetAbility(ability);

			popup.hoverPopup.Summon();
		}

		private void DismissPopup()
		{
			if (popup == null)
				return;

			popup.hoverPopup.Dismiss();
		}
	}
}

/*
 * Shows one ability's title, colour, effect text and movement text, expanding variable tags
 * through the ability's GetDisplayString. Hovering a link inside either description spawns a
 * nested copy of this view for the linked ability. The nested copy is loaded synchronously from
 * Addressables and attached beside this view. Only one nested popup exists at a time, and clearing
 * or destroying the view removes it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vo;
using BeastBreaker.UI;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Player.Ability {
	public class PlayerAbilityDetailView : VoBehaviour {
		[RequireReference]
		public TMP_Text title;

		[RequireReference]
		public Image titleBG;

		[Header("Effect")]
		[RequireReference]
		public GameObject effectContainer;
		[RequireReference]
		public HoverText effectDescription;

		[Header("Movement")]
		[RequireReference]
		public GameObject movementContainer;
		[RequireReference]
		public TMP_Text durationText;
		[RequireReference]
		public HoverText impactDescription;
		
		[Header("Popup")]
		[RequireReference]
		public PlayerAbilityDetailView abilityPopupPrefab;
		[RequireReference]
		public Transform hoverAttachPointRight;
		[RequireReference]
		public Transform hoverAttachPointTop;

		/// <summary>
		/// The nested popup currently shown for a hovered link, or null when none is shown.
		/// </summary>
		private HoverPopup activePopup;

		/// <summary>
		/// The HoverPopup on this same GameObject, used to place nested popups and to dismiss this
		/// view.
		/// </summary>
		public HoverPopup hoverPopup { get; private set; }
		
		public PlayerAbility ability { get; private set; }

		//--------------------------------------
		// Setup
		//--------------------------------------

		private void Awake() {
			hoverPopup = GetComponent<HoverPopup>();
		}

		private void OnDestroy() {
			ClearAbility();
		}

		/// <summary>
		/// Link handlers are attached only while the view is enabled, so hidden views ignore hover
		/// events.
		/// </summary>
		private void OnEnable() {
			effectDescription.onPointerEnterLink += OnPointerEnterLink;
			effectDescription.onPointerExitLink += OnPointerExitLink;
			impactDescription.onPointerEnterLink += OnPointerEnterLink;
			impactDescription.onPointerExitLink += OnPointerExitLink;
		}

		private void OnDisable() {
			effectDescription.onPointerEnterLink -= OnPointerEnterLink;
			effectDescription.onPointerExitLink -= OnPointerExitLink;
			impactDescription.onPointerEnterLink -= OnPointerEnterLink;
			impactDescription.onPointerExitLink -= OnPointerExitLink;
		}

		public void SetAbility(PlayerAbility ability) {
			this.ability = ability;

			title.text = ability.displayName;		
			titleBG.color = ability.bgColor;
			
			// The effect section appears only when the ability has effect text.
			if (!string.IsNullOrEmpty(ability.effectDescription)) {
				effectContainer.SetActive(true);
				
				effectDescription.SetText(ability.GetDisplayString(ability.effectDescription));
			} else {
				effectContainer.SetActive(false);
			}
			
			// Movement text is shown only for abilities that move something; with movement type
			// None the whole section is hidden.
			if (ability.movementType != AbilityMovementType.None) {
				movementContainer.SetActive(true);

				if (!string.IsNullOrEmpty(ability.impactDescription)) {
					impactDescription.gameObject.SetActive(true);
					
					impactDescription.SetText(ability.GetDisplayString(ability.impactDescription));
				} else {
					impactDescription.gameObject.SetActive(false);
				}
			} else {
				movementContainer.SetActive(false);
			}
		}

		public void ClearAbility() {
			ability = null;

			// Destroys any nested popup and dismisses this view's own HoverPopup.
			if (activePopup != null) {
				Destroy(activePopup.gameObject);
				
				hoverPopup.Dismiss();
			}
		}

		private void OnPointerEnterLink(string linkId) {
			// Replaces any earlier nested popup, so hovering a new link never stacks popups.
			if (activePopup != null) {
				Destroy(activePopup.gameObject);
				activePopup = null;
			}

			// Link ids that contain "PlayerAbilities" are treated as Addressables keys. The asset
			// is loaded synchronously with WaitForCompletion, and the PlayerAbility on the loaded
			// prefab is displayed.
			if (linkId.Contains("PlayerAbilities")) {
				var popup = Instantiate(abilityPopupPrefab);
				popup.SetAbility(Addressables.LoadAssetAsync<GameObject>(linkId).WaitForCompletion().GetComponent<PlayerAbility>());

				activePopup = popup.hoverPopup;
			} else {
				Debug.LogWarning("Hovered over link with unknown data type: " + linkId);
			}

			// Unknown links leave activePopup null, so nothing is positioned or shown.
			if (activePopup != null) {
				// The popup is placed beside this view rather than inside it, with its scale
				// reset, and it follows this view's attach direction.
				activePopup.transform.SetParent(transform.parent);
				activePopup.transform.localScale = Vector3.one;
				activePopup.attachDirection = hoverPopup.attachDirection;

				activePopup.AttachTo(hoverPopup.attachDirection == HoverPopup.AttachDirection.Right 
					? hoverAttachPointRight
					: hoverAttachPointTop);

				activePopup.Summon();
			}
		}

		private void OnPointerExitLink() {
		}
	}
}

/*
 * Runs the player's turn for an equipped weapon. It instantiates abilities from the equipment,
 * binds them to ability buttons, then loops so the player can pick, aim and fire abilities until
 * the turn ends. Buttons, the Q/W/E/R keys and consumables all choose by setting selectedAbility,
 * which the turn loop polls for. Escape, or choosing the same ability again, deselects it.
 * Deselecting or ending the turn cancels any aim in progress through the shared cancellation
 * source. SetEquipment must run before EquipTo, and EquipTo before ResolveTurn. Subclasses can
 * change how costs are checked and paid.
 */
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Battle.Essences;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Player.Ability;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.Player.Weapons
{
    public abstract class WeaponViewController : VoBehaviour
    {
        public Avatar avatar { get; private set; }
        public List<PlayerAbility> playerAbilities { get; private set; }

        [RequireReference]
        public List<PlayerAbilityView> abilityViews;
        [RequireReference]
        public Button endTurnButton;
        [RequireReference]
        public CanvasGroup canvasGroup;
        [RequireReference]
        public EssenceView essenceView;
        [RequireReference]
        public ConsumablesView consumablesView;

        /// <summary>
        /// Set true when ResolveTurn starts and false by EndTurn; the turn loop and the selection
        /// wait both stop once it is false.
        /// </summary>
        private bool canUseAbilities = false;
        /// <summary>
        /// Exists only while a chosen ability is being aimed and fired; cancelling it makes
        /// AimSelectedAbility stop aiming and return false.
        /// </summary>
        private CancellationTokenSource resolveAbilityCTS = null;
        /// <summary>
        /// The ability currently readied; the turn loop polls it, so input reaches the loop by
        /// setting this field.
        /// </summary>
        protected PlayerAbility selectedAbility;

        /// <summary>
        /// Each SetEquipment call appends to this list rather than replacing it.
        /// </summary>
        private List<Equipment> equipment = new List<Equipment>();

        /// <summary>
        /// When no ability is affordable, the turn loop stops and the turn ends by itself.
        /// </summary>
        private bool canAffordAtLeastOneAbility => playerAbilities.Any(ability => CanAffordAbility(ability));

        /// <summary>
        /// Builds one ability per ability reference of all equipment, in equipment order, under
        /// this transform. It then fills the ability views in that same order: views past the
        /// ability count are hidden, and abilities past the view count get no view. Buttons start
        /// disabled until a turn offers them.
        /// </summary>
        public virtual async Task EquipTo(Avatar avatar)
        {
            this.avatar = avatar;
            avatar.weapon = this;

            playerAbilities = new List<PlayerAbility>();
            foreach (var abilityRef in equipment.SelectMany(x => x.GetAllAbilities()))
            {
                // Each instantiation is awaited before the next starts, which keeps
                // playerAbilities in equipment order.
                PlayerAbility ability = (await abilityRef.battlePrefab.InstantiateAsync(transform).Task).GetComponent<PlayerAbility>();
                ability.Initialize(avatar.gameObject);
                playerAbilities.Add(ability);
            }

            for (int i = 0; i < abilityViews.Count; i++)
            {
                if (i < playerAbilities.Count)
                {
                    var ability = playerAbilities[i];
                    abilityViews[i].gameObject.SetActive(true);
                    abilityViews[i].SetAbility(ability);
                    // The hint index matches the Q, W, E, R order that Update checks.
                    abilityViews[i].SetKeyHint(i);
                    abilityViews[i].onClickAbility += OnClickAbility;
                }
                else
                {
                    abilityViews[i].gameObject.SetActive(false);
                }
            }

            canvasGroup.interactable = false;

            essenceView.SetAvatar(avatar);

            avatar.onConsumableRemoved += OnConsumableRemoved;

            consumablesView.SetAvatar(avatar);
            consumablesView.onConsumableClicked += OnConsumableClicked;

            DisableAllAbilities();
        }

        /// <summary>
        /// Undoes the click and consumable subscriptions made in EquipTo, clears every view and
        /// drops the avatar reference.
        /// </summary>
        public virtual void Unequip()
        {
            foreach (var abilityView in abilityViews)
            {
                abilityView.onClickAbility -= OnClickAbility;
                abilityView.ClearAbility();
            }

            consumablesView.onConsumableClicked -= OnConsumableClicked;
            avatar.onConsumableRemoved -= OnConsumableRemoved;

            avatar = null;
        }

        public void SetEquipment(IEnumerable<Equipment> equipment)
        {
            this.equipment.AddRange(equipment);
        }

        /// <summary>
        /// Keeps offering abilities while the turn has not been ended, at least one ability is
        /// affordable, and both the beast and the avatar are alive. It then ends the turn and waits
        /// a quarter second.
        /// </summary>
        public virtual async Task ResolveTurn()
        {
            canUseAbilities = true;
            while (canUseAbilities && canAffordAtLeastOneAbility && FightManager.I.beast.isAlive && avatar.isAlive)
            {
                await ChooseAndResolveAnAbility();
            }

            await EndTurn();
            await Await.Seconds(0.25f);
        }

        /// <summary>
        /// The ability fired last stays selected, so it is deselected here and only re-selected if
        /// still affordable. For example, with cost 2 and charge 3, the charge is 1 after firing,
        /// so the ability is dropped. Returns true only when an ability was aimed and fired; it
        /// returns false if the turn ended during the wait or the aim was cancelled.
        /// </summary>
        public virtual async Task<bool> ChooseAndResolveAnAbility()
        {
            if (selectedAbility != null)
            {
                PlayerAbility ability = selectedAbility;

                await DeselectAbility();

                if (CanAffordAbility(ability))
                    await SelectAbility(ability);
            }

            canvasGroup.interactable = true;
            EnableAffordableAbilities();

            bool hasSelectedAnAbility = await WaitUntilAbilityIsSelected();
            if (hasSelectedAnAbility)
            {
                // The source lives only across this resolve, so DeselectAbility and EndTurn can
                // cancel the aim. It is nulled after disposal, so their later Cancel calls skip
                // it.
                resolveAbilityCTS = new CancellationTokenSource();
                bool hasResolvedAbility = await ResolveSelectedAbility(resolveAbilityCTS.Token);
                resolveAbilityCTS.Dispose();
                resolveAbilityCTS = null;

                return hasResolvedAbility;
            }

            return false;
        }

        private async Task<bool> WaitUntilAbilityIsSelected()
        {
            // Returns false when EndTurn cleared canUseAbilities before a choice was made.
            await Await.Until(() => selectedAbility != null || !canUseAbilities);
            return canUseAbilities;
        }

        private async Task<bool> ResolveSelectedAbility(CancellationToken token)
        {
            PlayerAbility ability = selectedAbility;
            canvasGroup.interactable = true;

            bool hasSuccessfullyAimedAbility = true;
            // Abilities without movement skip interactive aiming and aim with a zero vector, so
            // they fire as soon as they are resolved.
            if (ability.movementType != AbilityMovementType.None)
                hasSuccessfullyAimedAbility = await AimSelectedAbility(token);
            else
                await avatar.AimProjectiles(Vector2.zero);

            if (hasSuccessfullyAimedAbility)
            {
                // Buttons are disabled before firing, so no new selection can start while the shot
                // plays out.
                DisableAllAbilities();

                await FireSelectedAbility();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs once per frame: it re-aims at the mouse and returns true on a left click while the
        /// aim is valid. On cancellation it stops aiming and returns false.
        /// </summary>
        private async Task<bool> AimSelectedAbility(CancellationToken token)
        {
            bool hasAimedAbility = false;

            while (!token.IsCancellationRequested)
            {
                hasAimedAbility = await AimProjectilesOfSelectedAbility(Input.mousePosition);

                if (hasAimedAbility && Input.GetMouseButtonDown(0))
                {
                    return true;
                }

                await Await.NextUpdate();
            }

            await avatar.StopAiming();

            return false;
        }

        /// <summary>
        /// The aim is invalid when the pointer is over the UI canvas or off screen. Otherwise the
        /// offset from the avatar to the pointer's world position becomes an angle and then a
        /// vector with length argument 1, so only the direction is passed on.
        /// </summary>
        private async Task<bool> AimProjectilesOfSelectedAbility(Vector2 screenPoint)
        {
            if (VoInput.IsOverlappingCanvas(screenPoint) || !VoInput.IsOnScreen(screenPoint))
            {
                await avatar.StopAiming();
                return false;
            }

            Vector3 worldPos = WorldCamera.I.GetWorldPos(screenPoint);
            Vector2 diff = worldPos - avatar.transform.position;

            float angle = VoHelp2D.GetAngle(diff);
            Vector2 movement = VoHelp2D.GetVector(angle, 1f);

            await avatar.AimProjectiles(movement);

            return true;
        }

        /// <summary>
        /// The selected ability is captured first and the steps run strictly in order: pay the
        /// cost, start, resolve the shot, end, then the OnAbilityEnd hook.
        /// </summary>
        private async Task FireSelectedAbility()
        {
            PlayerAbility ability = selectedAbility;
            PayForAbility(ability);

            await avatar.StartAbility();

            await avatar.ResolveShoot(1f);

            await avatar.EndAbility();

            OnAbilityEnd(ability);
        }

        /// <summary>
        /// The turn loop, button state and selection all go through this check, so overriding it
        /// changes all three together.
        /// </summary>
        protected virtual bool CanAffordAbility(PlayerAbility ability)
        {
            return ability.chargeCost <= avatar.charge;
        }

        protected virtual void PayForAbility(PlayerAbility ability)
        {
            // Zero-cost abilities skip the Lose call entirely.
            if (ability.chargeCost > 0)
                avatar.charge.Lose(ability.chargeCost);
        }

        protected virtual void OnAbilityEnd(PlayerAbility ability)
        { }

        private void OnEnable()
        {
            endTurnButton.onClick.AddListener(OnClickEndTurn);
        }

        private void OnDisable()
        {
            // RemoveAllListeners also drops any other listeners on this button, not just
            // OnClickEndTurn.
            endTurnButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Escape deselects. Q, W, E and R map to views 0 to 3, and T ends the turn, each only
        /// while its button is interactable. Only one key is handled per frame, in this order, and
        /// the indexing needs at least four ability views.
        /// </summary>
        private async void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                await DeselectAbility();
            }
            else if (Input.GetKeyDown(KeyCode.Q) && abilityViews[0].button.interactable)
            {
                await TryChoosingAbility(abilityViews[0].ability);
            }
            else if (Input.GetKeyDown(KeyCode.W) && abilityViews[1].button.interactable)
            {
                await TryChoosingAbility(abilityViews[1].ability);
            }
            else if (Input.GetKeyDown(KeyCode.E) && abilityViews[2].button.interactable)
            {
                await TryChoosingAbility(abilityViews[2].ability);
            }
            else if (Input.GetKeyDown(KeyCode.R) && abilityViews[3].button.interactable)
            {
                await TryChoosingAbility(abilityViews[3].ability);
            }
            else if (Input.GetKeyDown(KeyCode.T) && endTurnButton.interactable)
            {
                await EndTurn();
            }
        }

        private async void OnConsumableClicked(Consumable consumable)
        {
            await TryChoosingAbility(consumable.ability);
        }

        /// <summary>
        /// If a consumable is removed while its ability is selected, that ability is deselected,
        /// which also cancels any aim in progress.
        /// </summary>
        private async void OnConsumableRemoved(Consumable consumable)
        {
            if (consumable.ability == selectedAbility)
                await DeselectAbility();
        }

        private async void OnClickAbility(PlayerAbility ability)
        {
            await TryChoosingAbility(ability);
        }

        private async void OnClickEndTurn()
        {
            await EndTurn();
        }

        /// <summary>
        /// Choosing the already selected ability again toggles it off.
        /// </summary>
        private async Task TryChoosingAbility(PlayerAbility ability)
        {
            if (ability == selectedAbility)
                await DeselectAbility();
            else
                await SelectAbility(ability);
        }

        /// <summary>
        /// Ignores null, already-selected or unaffordable abilities. The new view is highlighted
        /// before the old selection is released, so only the previous view loses its highlight.
        /// </summary>
        private async Task SelectAbility(PlayerAbility ability)
        {
            if (ability != null && ability != selectedAbility && CanAffordAbility(ability))
            {
                var abilityView = GetAbilityView(ability);
                abilityView?.animator.SetBool("StaySelected", true);

                if (selectedAbility != null)
                    await DeselectAbility();

                selectedAbility = ability;

                await avatar.ReadyAbility(ability);
            }
        }

        /// <summary>
        /// Clears selectedAbility before awaiting UnreadyAbility, so the turn loop and input see no
        /// selection at once. Cancelling the resolve source also stops any aim in progress.
        /// </summary>
        protected async Task DeselectAbility()
        {
            if (selectedAbility != null)
            {
                var ability = selectedAbility;

                var abilityView = GetAbilityView(ability);
                abilityView?.animator.SetBool("StaySelected", false);

                resolveAbilityCTS?.Cancel();

                selectedAbility = null;

                await avatar.UnreadyAbility(ability);
            }
        }

        private void EnableAffordableAbilities()
        {
            for (int i = 0; i < abilityViews.Count; i++)
            {
                var abilityView = abilityViews[i];
                if (abilityView.ability == null)
                    continue;

                bool canAfford = CanAffordAbility(abilityView.ability);
                abilityView.SetDark(!canAfford);
                abilityView.button.interactable = canAfford;
            }
        }

        private void DisableAllAbilities()
        {
            for (int i = 0; i < abilityViews.Count; i++)
            {
                var abilityView = abilityViews[i];

                abilityView.SetDark(true);
                abilityView.button.interactable = false;
            }
        }

        /// <summary>
        /// Returns null when no view holds the ability, as for a consumable's ability not shown in
        /// any view. SingleOrDefault throws if two views hold the same ability.
        /// </summary>
        private PlayerAbilityView GetAbilityView(PlayerAbility ability)
        {
            if (ability == null)
                return null;

            return abilityViews.SingleOrDefault(v => v.ability == ability);
        }

        /// <summary>
        /// Can run from input at any time. It cancels any aim and clears canUseAbilities, which
        /// ends both the selection wait and the turn loop. ResolveTurn then calls it again after
        /// its loop exits.
        /// </summary>
        protected virtual async Task EndTurn()
        {
            resolveAbilityCTS?.Cancel();
            canUseAbilities = false;
            canvasGroup.interactable = false;
            DisableAllAbilities();
        }
    }
}

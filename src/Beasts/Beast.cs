/*
 * Runs one beast through its turn cycle and its animation handshake. Turn methods such as
 * StartTurn, RegrowParts, PlanTurn, PlaySetupAnimation, PlayResolveAnimation and EndTurn await
 * async callbacks so that listeners can react, and most of them also update `state`. The animation
 * phases share `waitingForSignal`: a phase sets it, lets the brain drive the animator, and waits
 * until an animation-event handler (the Signal_ methods) freezes the animator and clears it. Setup
 * must run after `stats` is assigned. It builds the condition buildups; a condition component is
 * added once its buildup is full, and conditions then gate planning and animation. The class also
 * tracks popped scales, the gold scale and destroyed cores, regrows scales, and keeps per-type
 * tile modifier lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Arenas;
using BeastBreaker.Battle.TileModifiers;
using BeastBreaker.Beasts.Brains;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Resources;
using UnityAsync;
using UnityEngine;
using Vo;

#nullable enable

namespace BeastBreaker.Beasts
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Appearance.BeastAppearance))]
    [RequireComponent(typeof(TileAdjacencyMatrix))]
    public class Beast : VoBehaviour
    {
        /// <summary>
        /// Turn phase most recently entered by one of the turn methods; it stays None until the
        /// first of them runs.
        /// </summary>
        public enum State { None, RegrowingParts, StartingTurn, SettingUp, Idle, Resolving, EndingTurn }
        /// <summary>
        /// Names the animation event the beast is currently waiting for; None means no animation
        /// phase is waiting.
        /// </summary>
        private enum AnimationSignal { None, Setup, Resolve, Stun }

        /// <summary>
        /// Each awaitable hook is invoked by the matching turn method, and pre/post pairs bracket a
        /// phase so listeners can act before and after it.
        /// </summary>
        public AsyncCallback onPreRegrowParts = new AsyncCallback();
        public AsyncCallback onPostRegrowParts = new AsyncCallback();
        public AsyncCallback onStartTurn = new AsyncCallback();
        public AsyncCallback onPreSetup = new AsyncCallback();
        public AsyncCallback onPostSetup = new AsyncCallback();
        public AsyncCallback onPreResolve = new AsyncCallback();
        public AsyncCallback onPostResolve = new AsyncCallback();
        public AsyncCallback onEndTurn = new AsyncCallback();
        public AsyncCallback onPlanTurn = new AsyncCallback();
        public AsyncCallback<BeastCondition> onGainCondition = new AsyncCallback<BeastCondition>();
        public AsyncCallback<BeastCondition> onLoseCondition = new AsyncCallback<BeastCondition>();
        public AsyncCallback<BeastScale> onGoldScaleDestroyed = new AsyncCallback<BeastScale>();
        public AsyncCallback<string> onCustomEvent = new AsyncCallback<string>();

        /// <summary>
        /// Raised through Die once no vital entity is alive any more.
        /// </summary>
        public AsyncCallback<BeastDeathRecord> onDie = new AsyncCallback<BeastDeathRecord>();
        public AsyncCallback<BeastCore> onCoreDie = new AsyncCallback<BeastCore>();
        public AsyncCallback<Type> onTileModifierTypeAdded = new AsyncCallback<Type>();
        public AsyncCallback<Type> onTileModifierTypeRemoved = new AsyncCallback<Type>();

        public int thornDamage = 1;

        [RequireReference] public Data.BeastIdentity identity = null!;

        public Animator animator { get; private set; } = null!;
        public Brains.BeastBrain brain { get; private set; } = null!;
        public TileAdjacencyMatrix tileAdjacencyMatrix { get; private set; } = null!;
        public AvatarSpawnPoints avatarSpawnPoints { get; private set; } = null!;
        public BeastStats stats { get; set; } = null!;
        public State state { get; private set; } = State.None;
        /// <summary>
        /// Scales destroyed and not yet regrown; RegrowParts picks from this set and RemoveScale
        /// drops a scale from both sets.
        /// </summary>
        public HashSet<BeastScale> poppedScales { get; private set; } = null!;
        public HashSet<BeastScale> allScales { get; private set; } = null!;
        public BeastScale? goldScale { get; private set; } = null!;
        public HashSet<BeastCore> destroyedCores { get; private set; } = null!;

        /// <summary>
        /// The beast counts as alive while any of these entities is alive, and Setup subscribes to
        /// each one's death.
        /// </summary>
        [RequireReference] public List<Entity> vitals = null!;

        [Header("Arena")]
        public float arenaSize = 5000;
        public bool showArenaOutline = true;

        /// <summary>
        /// With an empty vitals list this is false.
        /// </summary>
        public bool isAlive => vitals.Any(v => v.isAlive);

        /// <summary>
        /// One buildup resource per condition type, and a condition counts as active when its
        /// resource is full; the dictionary is filled only in Setup, so the properties below throw
        /// KeyNotFoundException if read before Setup.
        /// </summary>
        private Dictionary<BeastConditionType, BeastBreaker.Resources.Resource> conditionBuildups = null!;
        public bool isAngry => conditionBuildups[BeastConditionType.Anger].isAtMax;
        public bool isScarred => conditionBuildups[BeastConditionType.Scar].isAtMax;
        public bool isSlowed => conditionBuildups[BeastConditionType.Slow].isAtMax;
        public bool isStunned => conditionBuildups[BeastConditionType.Stun].isAtMax;
        public bool isWeakened => conditionBuildups[BeastConditionType.Weak].isAtMax;
        /// <summary>
        /// True on a slowed turn where no slow component exists yet or where it is not fading,
        /// since IsConditionFading returns false when the component is absent.
        /// </summary>
        public bool isFirstSlowTurn => isSlowed && !IsConditionFading(BeastConditionType.Slow);
        public bool isFirstStunTurn => isStunned && !IsConditionFading(BeastConditionType.Stun);

        private Dictionary<string, BeastAttack> attacks = null!;

        private Dictionary<Type, List<TileModifier>> tileModifiers = null!;

        private AnimationSignal waitingForSignal = AnimationSignal.None;
        private bool hasFinishedCurrentAnimation => waitingForSignal == AnimationSignal.None;

        /// <summary>
        /// Attacks are keyed by GameObject name and include inactive children; two attacks with the
        /// same name make ToDictionary throw ArgumentException.
        /// </summary>
        private void Awake()
        {
            animator = GetComponent<Animator>();
            brain = GetComponent<BeastBrain>();
            tileAdjacencyMatrix = GetComponent<TileAdjacencyMatrix>();
            avatarSpawnPoints = GetComponent<AvatarSpawnPoints>();
            poppedScales = new HashSet<BeastScale>();
            allScales = new HashSet<BeastScale>();
            destroyedCores = new HashSet<BeastCore>();
            conditionBuildups = new Dictionary<BeastConditionType, BeastBreaker.Resources.Resource>();
            tileModifiers = new Dictionary<Type, List<TileModifier>>();

            attacks = transform.GetComponentsInChildren<BeastAttack>(true).ToDictionary(x => x.name, x => x);

            if (brain == null) Debug.LogError($"Beast '{name}' has no brain!", this);
            brain.Setup();
        }

        /// <summary>
        /// Creates a buildup for each condition whose maximum is the beast level, scaled by
        /// modifiers; for level 10, a RequiredToGain modifier gives RoundToInt(13) = 13 and a
        /// ResistToGain modifier gives 7. RequiredToGain is checked first, so it wins when both
        /// apply. Calling Setup twice would throw on the duplicate dictionary key.
        /// </summary>
        public void Setup()
        {
            foreach (BeastConditionType condition in Enum.GetValues(typeof(BeastConditionType)))
            {
                int buildupToAdd = (int)stats.level;

                if (stats.modifiers.FirstOrDefault(x => x.type == BeastModifier.Type.RequiredToGain && x.conditionType == condition) != null)
                    buildupToAdd = Mathf.RoundToInt(buildupToAdd * 1.3f);
                else if (stats.modifiers.FirstOrDefault(x => x.type == BeastModifier.Type.ResistToGain && x.conditionType == condition) != null)
                    buildupToAdd = Mathf.RoundToInt(buildupToAdd * 0.7f);
                
                conditionBuildups.Add(condition, new Resource(0, buildupToAdd, false));
            }

            BeastBreakable[] beastBreakables = GetComponentsInChildren<BeastBreakable>();
            foreach (BeastBreakable beastBreakable in beastBreakables) beastBreakable.Setup();
            foreach (Entity vital in vitals) vital.onDie += OnVitalDie;
        }

        /// <summary>
        /// A slowed or stunned beast skips both brain planning and onPlanTurn. A dead beast only
        /// logs an error and still plans.
        /// </summary>
        public async Task PlanTurn()
        {
            if (!isAlive) Debug.LogError("Trying to choose animation, but beast is dead.");
            if (isSlowed || isStunned) return;

            await brain.PlanTurn();

            await onPlanTurn.Invoke();
        }

        /// <summary>
        /// The wait flag is set before the brain starts, so a setup event fired during the brain's
        /// work is accepted. Speed goes back to 1 because the previous signal handler froze the
        /// animator at 0. A new gold scale is picked only after the signal arrives.
        /// </summary>
        public async Task PlaySetupAnimation()
        {
            if (isSlowed || isStunned) return;
            state = State.SettingUp;
            await onPreSetup.Invoke();

            GameManager.Log($"{name}: Waiting for Setup Signal", LogFilter.Animation, this);
            waitingForSignal = AnimationSignal.Setup;
            animator.speed = 1;
            
            await brain.SetupTurn();

            await WaitUntilCurrentAnimationIsFinished();

            ChooseGoldScale();
            state = State.Idle;

            await onPostSetup.Invoke();
        }

        /// <summary>
        /// Skipped only on the first turn of slow or stun. On later turns of those conditions the
        /// resolve phase still plays, even though PlaySetupAnimation skipped setup.
        /// </summary>
        public async Task PlayResolveAnimation()
        {
            if (isFirstSlowTurn || isFirstStunTurn) return;
            state = State.Resolving;

            await onPreResolve.Invoke();

            GameManager.Log($"{name}: Waiting for Resolve Signal", LogFilter.Animation, this);
            waitingForSignal = AnimationSignal.Resolve;
            animator.speed = 1;

            await brain.ResolveTurn();
            
            await WaitUntilCurrentAnimationIsFinished();

            await onPostResolve.Invoke();
        }

        /// <summary>
        /// Starts no animation and calls neither the brain nor any callback; it only resumes the
        /// animator and waits for the next setup signal.
        /// </summary>
        public async Task PlayTriggeredAnimation()
        {
            state = State.SettingUp;
            
            GameManager.Log($"{name}: Waiting for Setup Signal", LogFilter.Animation, this);
            waitingForSignal = AnimationSignal.Setup;
            animator.speed = 1;

            await WaitUntilCurrentAnimationIsFinished();
            state = State.Idle;
        }

        /// <summary>
        /// Unsubscribing first keeps later vital deaths from running Die again.
        /// </summary>
        public async Task Die(Entity attacker)
        {
            foreach (Entity vital in vitals) vital.onDie -= OnVitalDie;
            await onDie.Invoke(new BeastDeathRecord(attacker, this));
        }

        /// <summary>
        /// The condition component is added only when the buildup reaches its maximum and the
        /// component is not already present, so repeated gains while full add nothing.
        /// onGainCondition is awaited before the instant effect is applied. Unknown condition types
        /// are ignored.
        /// </summary>
        public async Task AddConditionBuildup(BeastConditionType conditionType, int amount)
        {
            if (conditionBuildups.TryGetValue(conditionType, out BeastBreaker.Resources.Resource? buildup))
            {
                await buildup.Gain(amount);

                Type conditionComponentType = GetConditionComponentType(conditionType);
                if (buildup.isAtMax && GetComponent(conditionComponentType) == null)
                {
                    BeastCondition condition = gameObject.AddComponent(conditionComponentType) as BeastCondition;
                    await onGainCondition?.Invoke(condition);
                    await condition.ApplyInstantEffect();
                }
            }
        }

        /// <summary>
        /// Empties the buildup and notifies listeners if the condition component exists; the
        /// component itself is not removed here.
        /// </summary>
        public async Task ResetConditionBuildup(BeastConditionType conditionType)
        {
            if (conditionBuildups.TryGetValue(conditionType, out BeastBreaker.Resources.Resource? buildup))
            {
                buildup.LoseAll();
            }

            BeastCondition? condition = gameObject.GetComponent(GetConditionComponentType(conditionType)) as BeastCondition;
            if (condition != null) await onLoseCondition?.Invoke(condition);
        }

        /// <summary>
        /// Maps each condition type to its component class; unlisted values give null.
        /// </summary>
        public Type? GetConditionComponentType(BeastConditionType conditionType)
        {
            switch (conditionType)
            {
                case BeastConditionType.Anger: return typeof(AngerCondition);
                case BeastConditionType.Scar: return typeof(ScarCondition);
                case BeastConditionType.Slow: return typeof(SlowCondition);
                case BeastConditionType.Stun: return typeof(StunCondition);
                case BeastConditionType.Weak: return typeof(WeakCondition);
                default: return null;
            }
        }

        public BeastBreaker.Resources.Resource? GetConditionBuildup(BeastConditionType conditionType)
        {
            if (conditionBuildups.TryGetValue(conditionType, out BeastBreaker.Resources.Resource? buildup)) return buildup;
            return null;
        }

        /// <summary>
        /// Returns false when the beast has no component for that condition.
        /// </summary>
        public bool IsConditionFading(BeastConditionType conditionType)
        {
            BeastCondition? condition = gameObject.GetComponent(GetConditionComponentType(conditionType)) as BeastCondition;
            if (condition != null) return condition.isFading;
            return false;
        }

        public void RemoveScale(BeastScale scale)
        {
            poppedScales.Remove(scale);
            allScales.Remove(scale);
        }

        /// <summary>
        /// The onCoreDie task is started but not awaited, so this method returns without waiting
        /// for listeners.
        /// </summary>
        public void OnCoreDie(BeastCore core, Records.DeathRecord record)
        {
            destroyedCores.Add(core);
            onCoreDie?.Invoke(core);
        }

        /// <summary>
        /// A core leaves the destroyed set only when its own TryRegrow reports success.
        /// </summary>
        public async Task OnCoreRegenerate(BeastCore core)
        {
            bool canRegrow = await core.TryRegrow();
            if (canRegrow)
            {
                destroyedCores.Remove(core);
                core.OnRegenerate();
            }
        }

        /// <summary>
        /// The gold scale is unmade and cleared before onGoldScaleDestroyed runs, so listeners
        /// already see goldScale as null.
        /// </summary>
        public async Task OnScaleDestroyed(BeastScale scale)
        {
            poppedScales.Add(scale);
            if (scale == goldScale)
            {
                goldScale.UnmakeGold();
                goldScale = null;
                await onGoldScaleDestroyed.Invoke(scale);
            }
        }

        /// <summary>
        /// Any vital death triggers the check, but the beast dies only after the last vital dies.
        /// </summary>
        private async Task OnVitalDie(Records.DeathRecord deathRecord)
        {
            if (!isAlive) await Die(deathRecord.attackingEntity);
        }

        /// <summary>
        /// The type-added event fires only for the first modifier of a runtime type, because the
        /// list is checked before the add; the event task is not awaited.
        /// </summary>
        public void OnTileModifierAdded(TileModifier modifier)
        {
            List<TileModifier> modifiersOfType = GetTileModifiers(modifier.GetType());
            
            if (modifiersOfType.Count == 0)
            {
                onTileModifierTypeAdded?.Invoke(modifier.GetType());
            }

            modifiersOfType.Add(modifier);
        }

        /// <summary>
        /// The type-removed event fires whenever the list for the modifier's type is empty after
        /// the removal.
        /// </summary>
        public void OnTileModifierRemoved(TileModifier modifier)
        {
            List<TileModifier> modifiersOfType = GetTileModifiers(modifier.GetType());
            modifiersOfType.Remove(modifier);

            if (modifiersOfType.Count == 0)
            {
                onTileModifierTypeRemoved?.Invoke(modifier.GetType());
            }
        }

        public List<TileModifier> GetTileModifiers<T>() where T : TileModifier => GetTileModifiers(typeof(T));

        /// <summary>
        /// Creates and stores an empty list on the first lookup, so callers always get the live
        /// list. Keys are exact runtime types, so a subclass instance is not found under its base
        /// type.
        /// </summary>
        public List<TileModifier> GetTileModifiers(Type type)
        {
            if (tileModifiers.TryGetValue(type, out List<TileModifier>? modifiers)) return modifiers;
            else
            {
                modifiers = new List<TileModifier>();
                tileModifiers.Add(type, modifiers);
                return modifiers;
            }
        }

        public BeastAttack? GetAttack(string name) => attacks.TryGetValue(name, out BeastAttack attack) ? attack : null;
        public IEnumerable<BeastAttack> GetAllAttacks() => attacks.Values;

        /// <summary>
        /// Clears any previous gold scale, then picks at random among scales that are not popped.
        /// With 5 scales and 2 popped, one of the remaining 3 is chosen; if all are popped, there
        /// is no gold scale.
        /// </summary>
        private void ChooseGoldScale()
        {
            if (goldScale != null)
            {
                goldScale.UnmakeGold();
                goldScale = null;
            }

            if (allScales.Count > 0)
            {
                HashSet<BeastScale> unpoppedScales = new HashSet<BeastScale>(allScales);
                unpoppedScales.ExceptWith(poppedScales);
                if (unpoppedScales.Count > 0)
                {
                    goldScale = unpoppedScales.PickRandom();
                    goldScale.MakeGold();
                }
            }
        }

        /// <summary>
        /// Unlike the other phases, this one triggers its own animation through the Stunned trigger
        /// before it waits.
        /// </summary>
        public async Task OnStunned()
        {
            animator.speed = 1;
            animator.SetTrigger("Stunned");
            
            GameManager.Log($"{name}: Waiting for Stunned Signal", LogFilter.Animation, this);
            waitingForSignal = AnimationSignal.Stun;

            await WaitUntilCurrentAnimationIsFinished();
        }

        /// <summary>
        /// Completes once a Signal_ handler sets waitingForSignal back to None.
        /// </summary>
        public async Task WaitUntilCurrentAnimationIsFinished()
        {
            await Await.Until(() => hasFinishedCurrentAnimation).ConfigureAwait(this);
        }

        /// <summary>
        /// A scarred beast regrows nothing but still raises both callbacks. Otherwise the beast
        /// makes up to stats.defense regrowth attempts, and a failed TryRegrow still uses an
        /// attempt.
        /// </summary>
        public virtual async Task RegrowParts()
        {
            state = State.RegrowingParts;
            await onPreRegrowParts.Invoke();

            if (!isScarred)
            {
                // First candidates are popped scales next to a tile whose core is alive. While
                // this initial list lasts, regrowth does not spread to neighbours.
                List<BeastScale> poppedScalesNextToLivingTiles = poppedScales.Where(x => x.beast.tileAdjacencyMatrix.GetAdjacentTiles(x.tile).Any(t =>
                {
                    BeastCore? core = t.GetComponent<BeastCore>();
                    return core != null && core.entity.isAlive;
                })).ToList();
                bool hasPoppedScalesNextToLivingTiles = poppedScalesNextToLivingTiles.Count > 0;
                
                for (int i = 0; i < stats.defense; i++)
                {
                    // When the candidates run out, the list is refilled with popped scales next to
                    // a living scale, and the flag switches to spreading mode.
                    if (poppedScalesNextToLivingTiles.Count == 0 && poppedScales.Count > 0)
                    {
                        hasPoppedScalesNextToLivingTiles = false;
                        poppedScalesNextToLivingTiles.AddRange(poppedScales.Where(x => x.beast.tileAdjacencyMatrix.GetAdjacentTiles(x.tile).Any(t =>
                        {
                            BeastScale scale = t.GetComponent<BeastScale>();
                            return scale != null && scale.entity.isAlive;
                        })));
                    }

                    if (poppedScalesNextToLivingTiles.Count > 0 && poppedScales.Count > 0)
                    {
                        // Example with defense 3 and one popped scale next to a living core:
                        // attempt 1 regrows it, and attempt 2 refills the list from popped scales
                        // touching living scales and then spreads from there.
                        BeastScale scale = poppedScalesNextToLivingTiles.PickRandom();
                        bool success = await scale.TryRegrow();

                        if (success)
                        {
                            scale.entity.Resurrect();
                            poppedScales.Remove(scale);
                            poppedScalesNextToLivingTiles.Remove(scale);
                            // In spreading mode, the dead scale neighbours of the regrown scale
                            // become candidates, so regrowth moves outward tile by tile.
                            if (!hasPoppedScalesNextToLivingTiles) poppedScalesNextToLivingTiles.AddRange(scale.beast.tileAdjacencyMatrix.GetAdjacentTiles(scale.tile).Select(x => x.GetComponent<BeastScale>()).Where(x => x != null && !x.entity.isAlive));
                            
                            // Each successful regrowth is followed by a 0.1 second wait, so the
                            // regrowths appear one after another.
                            await Await.Seconds(0.1f).ConfigureAwait(this);
                        }

                    }
                }

                poppedScalesNextToLivingTiles = null!;
            }

            await onPostRegrowParts.Invoke();

            await Await.Seconds(0.05f).ConfigureAwait(this);
        }

        public async Task StartTurn()
        {
            state = State.StartingTurn;
            await onStartTurn.Invoke();
        }

        public async Task EndTurn()
        {
            state = State.EndingTurn;
            await onEndTurn.Invoke();
        }

        public async Task CustomEvent(string eventName)
        {
            await onCustomEvent.Invoke(eventName);
        }

        /// <summary>
        /// Called by an animation event. When nothing is waiting it logs a warning but still
        /// freezes the animator, and it ignores the event while another signal is awaited. The seek
        /// uses hash 0, which changes the current state's time, to a point just past the event: an
        /// event at 1.5 s in a 3 s clip gives 0.5001.
        /// </summary>
        private async void Signal_TurnSetUp(AnimationEvent animationEvent)
        {
            if (waitingForSignal == AnimationSignal.None) Debug.LogWarning($"{name}: Recieved Setup Signal but we were not waiting for it.");
            else if (waitingForSignal != AnimationSignal.Setup) return;

            GameManager.Log($"{name}: Received Beast Turn Set Up Signal", LogFilter.Animation, this);
            animator.speed = 0;
            animator.Play(0, -1, animationEvent.time / animationEvent.animatorStateInfo.length + 0.0001f);
            // The awaiting turn code resumes only two frames after the freeze and seek.
            await new WaitForFrames(2);
            waitingForSignal = AnimationSignal.None;
        }

        /// <summary>
        /// Freezes the animator without seeking and releases the waiting code at once.
        /// </summary>
        private async void Signal_TurnResolved()
        {
            if (waitingForSignal == AnimationSignal.None) Debug.LogWarning($"{name}: Recieved Resolved Signal but we were not waiting for it."); 
            else if (waitingForSignal != AnimationSignal.Resolve) return;

            GameManager.Log($"{name}: Received Beast Turn Resolved Signal", LogFilter.Animation, this);
            animator.speed = 0;
            waitingForSignal = AnimationSignal.None;
        }

        private async void Signal_StunnedSetup(AnimationEvent animationEvent)
        {
            if (waitingForSignal == AnimationSignal.None) Debug.LogWarning($"{name}: Recieved Stunned Signal but we were not waiting for it.");
            else if (waitingForSignal != AnimationSignal.Stun) return;

            GameManager.Log($"{name}: Received Beast Stunned Signal", LogFilter.Animation, this);
            animator.speed = 0;
            animator.Play(0, -1, animationEvent.time / animationEvent.animatorStateInfo.length + 0.0001f);
            await new WaitForFrames(2);
            waitingForSignal = AnimationSignal.None;
        }

        /// <summary>
        /// Attacks fire only during the resolve phase. An unknown name logs an error and triggers
        /// nothing.
        /// </summary>
        private async void Signal_TriggerAttack(string attackName)
        {
            if (waitingForSignal != AnimationSignal.Resolve) return;
            GameManager.Log($"{name}: Received Beast Trigger Attack Signal", LogFilter.Animation, this);

            BeastAttack? attack = GetAttack(attackName);
            if (attack == null) { Debug.LogError($"Cannot trigger attack \"{attackName}\" because it does not exist!"); return; }

            await attack.TriggerAttack();
        }

        private async void Signal_CustomEvent(string eventName)
        {
            GameManager.Log($"{name}: Received Beast Custom Event Signal", LogFilter.Animation, this);

            // Exceptions derived from SystemException are logged so they do not escape this async
            // void handler; other exception types are not caught.
            try
            {
                await CustomEvent(eventName).ConfigureAwait(this);
            }
            catch (SystemException exception)
            {
                Debug.LogError(exception);
            }
        }

        /// <summary>
        /// Draws only in edit mode. The rectangle is centred on the world origin, not on the beast:
        /// dimensions of (1000, 600) give x from -500 to 500 and y from -300 to 300.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (Application.isPlaying) return;

            if (showArenaOutline)
            {
                Vector2 dimensions = Arena.GetArenaDimensions(arenaSize);

                float leftBorderPos = -dimensions.x / 2;
                float rightBorderPos = dimensions.x / 2;
                float topBorderPos = dimensions.y / 2;
                float bottomBorderPos = -dimensions.y / 2;

                Gizmos.color = Color.white;
                Gizmos.DrawLine(new Vector2(leftBorderPos, bottomBorderPos), new Vector2(rightBorderPos, bottomBorderPos));
                Gizmos.DrawLine(new Vector2(rightBorderPos, bottomBorderPos), new Vector2(rightBorderPos, topBorderPos));
                Gizmos.DrawLine(new Vector2(rightBorderPos, topBorderPos), new Vector2(leftBorderPos, topBorderPos));
                Gizmos.DrawLine(new Vector2(leftBorderPos, topBorderPos), new Vector2(leftBorderPos, bottomBorderPos));
            }
        }
    }
}

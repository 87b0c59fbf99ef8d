/*
 * Base component for a beast's decision logic, required to sit beside a Beast. Setup caches the
 * Beast and subscribes the overridable On* hooks to its events. OnDestroy unsubscribes them
 * through that cached Beast, so Setup must run first. Subclasses store a chosen action in plan
 * during PlanTurn and act on it in SetupTurn and ResolveTurn. Static and instance helpers pick
 * live tiles, attach trigger callbacks to parts, and test where the avatar is and whether a part
 * is alive.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Vo;

using BeastBreaker.Beasts.Parts;
using BeastBreaker.Arenas;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Beasts.Conditions;

namespace BeastBreaker.Beasts.Brains
{
    [RequireComponent(typeof(Beast))]
    public abstract class BeastBrain : MonoBehaviour
    {
        public Beast beast { get; private set; }
        /// <summary>
        /// Set in PlanTurn and read in SetupTurn by subclasses.
        /// </summary>
        public string plan { get; set; }
        public string previousPlan { get; protected set; }

        public virtual void Setup()
        {
            beast = GetComponent<Beast>();
            beast.onStartTurn += OnStartTurn;
            beast.onPreSetup += OnPreSetup;
            beast.onPostSetup += OnPostSetup;
            beast.onPreResolve += OnPreResolve;
            beast.onPostResolve += OnPostResolve;
            beast.onEndTurn += OnEndTurn;
            beast.onCustomEvent += OnCustomEvent;
            beast.onGainCondition += OnGainCondition;
        }

        public virtual void OnDestroy()
        {
            beast.onStartTurn -= OnStartTurn;
            beast.onPreSetup -= OnPreSetup;
            beast.onPostSetup -= OnPostSetup;
            beast.onPreResolve -= OnPreResolve;
            beast.onPostResolve -= OnPostResolve;
            beast.onEndTurn -= OnEndTurn;
            beast.onCustomEvent -= OnCustomEvent;
            beast.onGainCondition -= OnGainCondition;
        }

        protected virtual void OnStartTurn() { }

        protected virtual void OnPreSetup() { }

        protected virtual void OnPostSetup() { }

        protected virtual void OnPreResolve() { }

        protected virtual void OnPostResolve() { }

        protected virtual void OnEndTurn() { }

        protected virtual void OnCustomEvent(string eventName) { }

        protected virtual void OnGainCondition(BeastCondition condition) { }

        /// <summary>
        /// The turn steps are empty here; subclasses override the ones they use.
        /// </summary>
        public virtual async Task PlanTurn() { }

        public virtual async Task SetupTurn() { }

        public virtual async Task ResolveTurn() { }

        #region Action Helpers
        /// <summary>
        /// Returns the first tile in shuffled order whose Entity exists and is alive, so ties break
        /// at random; returns null for an empty list or when no tile is live.
        /// </summary>
        public static Tile ChooseValidTile(List<Tile> tiles)
        {
            var prioritizedTiles = tiles.ShuffleList();
            foreach (var prioritizedTile in prioritizedTiles)
            {
                var entity = prioritizedTile.GetComponent<Entity>();
                if (entity != null && entity.isAlive)
                    return prioritizedTile;
            }
            

            return null;
        }
        #endregion

        #region Beast Parts/Hazards
        public static bool HasTrigger(BeastPart part)
        {
            TriggerTile triggerHazard = part.GetComponent<TriggerTile>();
            return triggerHazard!=null;
        }

        /// <summary>
        /// Reuses any TriggerTile already on the part and overwrites its condition and callback, so
        /// a second call replaces the first callback. The trigger material is applied only when the
        /// component is first added.
        /// </summary>
        public static void AddTrigger(BeastPart part, System.Func<Task> callback, TriggerCondition triggerCondition = TriggerCondition.OnDeath)
        {
            var trigger = part.GetComponent<TriggerTile>();
            if( trigger == null )
            {
                trigger = part.gameObject.AddComponent<TriggerTile>();
                part.tile.OverrideMaterial(VisualSettings.I.triggerTileMaterial);
            }

            trigger.triggerCondition = triggerCondition;
            trigger.triggerEvent = TriggerEventType.CustomCallback;
            trigger.callback = async () =>
            {
                await callback?.Invoke();
                await part.beast.PlayTriggeredAnimation();
                // Pushes the animation's transform changes into 2D physics so the avatar's overlap
                // exit works against current positions.
                Physics2D.SyncTransforms();
                await FightManager.I.avatar.LeaveOverlap();
            };
        }

        /// <summary>
        /// The material is reset whether or not a trigger was present.
        /// </summary>
        public static void RemoveTrigger(BeastPart part)
        {
            var trigger = part.GetComponent<TriggerTile>();
            if( trigger != null)
                Destroy(trigger);

            part.tile.ResetMaterial();
        }
        #endregion

        #region Condition Helpers
        public bool IsAvatarInArea(ArenaArea area)
        {
            return FightManager.I.arena.IsPointInArea(FightManager.I.avatar.transform.position, area);
        }

        public bool IsAvatarInArea(TriggerArea area)
        {
            if( area == null ) Debug.LogError("BrainHelpers.IsAvatarInArea: No area has been assigned!");
            return area.ContainsPoint(FightManager.I.avatar.transform.position);
        }

        public bool IsBeastPartAlive(BeastPart part)
        {
            // A null part counts as not alive.
            return part != null && part.entity.isAlive;
        }
        #endregion

        #region Capabilities
        /// <summary>
        /// Resurrects with argument 0 only when IsBeastPartAlive is false; a living part is left as
        /// it is.
        /// </summary>
        public async Task RegenerateBeastPart(BeastPart part)
        {
            if (!IsBeastPartAlive(part))
                await part.entity.Resurrect(0);
        }
        #endregion
    }
}

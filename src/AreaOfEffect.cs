/*
 * Tracks which Entity objects overlap a 2D collider, filtered by a layer mask, and reports changes
 * through two callbacks. Each Update recomputes the overlapping set, removes entities that have
 * left and then adds new ones, invoking onRemoveEntities before onAddEntities. A one-shot area
 * stops checking after its first pass, and preview mode turns tracking off entirely. Disabling the
 * component reports any entities still tracked as removed and then clears both callbacks, so
 * subscribers must register again after it is re-enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityAsync;
using System.Threading.Tasks;

namespace BeastBreaker
{
    public class AreaOfEffect : MonoBehaviour
    {
        public LayerMask layerMask;

        public bool isOneShot = true;
        public float flashTime = 0.1f;

        public Action<List<Entity>> onAddEntities;
        public Action<List<Entity>> onRemoveEntities;

        /// <summary>
        /// Entities currently counted as inside. The list is created in Awake, so it is null until
        /// Awake has run.
        /// </summary>
        public List<Entity> entities { get; private set; }

        public Collider2D collider;

        /// <summary>
        /// Set only by ShowAsPreview. It blocks the overlap checks in Update and the removal
        /// reporting and cleanup in OnDisable.
        /// </summary>
        private bool isPreview;
        /// <summary>
        /// Set after the first overlap pass when isOneShot is true. Nothing in this class resets
        /// it.
        /// </summary>
        private bool isDone;

        private void Awake()
        {
            entities = new List<Entity>();
        }

        private void Reset()
        {
            gameObject.layer = (int)GameLayer.DamageBall;
        }

        public void OnEnable()
        {
            if (isPreview)
            {

            }
        }

        public void OnDisable()
        {
            
            // A preview leaves its entity list and callbacks untouched.
            if (isPreview) return;

            // Entities still inside are reported as removed before the list is cleared. The
            // callbacks are then dropped, so a later enable starts with no subscribers.
            if (entities.Count > 0)
                onRemoveEntities?.Invoke(entities);
            entities.Clear();
            onAddEntities = null;
            onRemoveEntities = null;
        }

        private void Update()
        {
            if (isPreview || isDone) return;

            UpdateOverlap();
        }

        private void UpdateOverlap()
        {
            // Pushes pending transform changes to the physics engine, so the overlap query sees
            // this frame's positions instead of those from the last simulation step.
            Physics2D.SyncTransforms();
            ContactFilter2D filter = new ContactFilter2D
            {
                useLayerMask = true,
                layerMask = layerMask
            };
            // OverlapCollider fills at most 32 results into this buffer, so colliders beyond that
            // number are not seen in this pass.
            Collider2D[] buffer = new Collider2D[32];
            // A HashSet merges several colliders on the same GameObject into one entity entry.
            HashSet<Entity> updatedEntities = new HashSet<Entity>();


            var count = Physics2D.OverlapCollider(collider, filter, buffer);

            for(int i = 0; i < count; i++)
            {
                // Only the collider's own GameObject is checked, so a collider whose GameObject
                // has no Entity component is ignored.
                var hitEntity = buffer[i].gameObject.GetComponent<Entity>();
                
                if (hitEntity == null) continue;

                updatedEntities.Add(hitEntity);
            }

            // Find Added Entities
            List<Entity> addedEntities = new List<Entity>();
            List<Entity> removedEntities = new List<Entity>();

            foreach (var updated in updatedEntities)
                if (!entities.Contains(updated))
                {
                    addedEntities.Add(updated);
                }

            // Find Removed Entities
            foreach (var previous in entities)
                if (!updatedEntities.Contains(previous))
                {
                    removedEntities.Add(previous);
                }

            // Ordering
            if(removedEntities.Count > 0)
            {
                // Removals are applied and announced before additions, so listeners hear about
                // exits from a pass before entries from the same pass.
                foreach(var removed in removedEntities)
                    entities.Remove(removed);
                onRemoveEntities?.Invoke(removedEntities);
            }

            if (addedEntities.Count > 0)
            {
                entities.AddRange(addedEntities);
                onAddEntities?.Invoke(addedEntities);
            }

            // A one-shot area runs this pass once. The first Update after enabling records the
            // snapshot, and later movement is never reported.
            if (isOneShot)
                isDone = true;
        }

        /// <summary>
        /// The preview flag is set before activation, so neither Update nor OnDisable runs overlap
        /// logic for this instance.
        /// </summary>
        public void ShowAsPreview()
        {
            isPreview = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Waits flashTime seconds through UnityAsync, then destroys the GameObject. Destruction
        /// triggers OnDisable, which reports the remaining entities unless this is a preview.
        /// </summary>
        public async Task FlashAndDie()
        {
            await Await.Seconds(flashTime);

            Destroy(gameObject);
        }
    }
}

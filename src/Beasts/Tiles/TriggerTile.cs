/*
 * Runs a configured action when the sibling Entity reports an impact, attack, damage or death.
 * Handlers are attached only while the component is enabled, and each one checks triggerCondition
 * before calling TriggerEvent. The only action handled is awaiting the optional callback.
 */
using BeastBreaker.Records;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Beasts.Tiles
{
    [RequireComponent(typeof(Tile))]
    [RequireComponent(typeof(Entity))]
    public class TriggerTile : MonoBehaviour
    {
        public TriggerCondition triggerCondition;
        public TriggerEventType triggerEvent;
        public Func<Task> callback;

        public Tile tile { get; private set; }
        public Entity entity { get; private set; }
        /// <summary>
        /// Looked up with GetComponentInParent on every access rather than cached.
        /// </summary>
        public Beast beast => GetComponentInParent<Beast>();


        /// <summary>
        /// Awake runs before OnEnable, so entity is assigned before the handlers are attached.
        /// </summary>
        private void Awake()
        {
            tile = GetComponent<Tile>();
            entity = GetComponent<Entity>();
        }

        private void OnEnable()
        {
            entity.onImpacted += OnImpacted;
            entity.onAttacked += OnAttacked;
            entity.onDamaged += OnDamaged;
            entity.onDie += OnDie;
        }

        /// <summary>
        /// Detaching in OnDisable stops a disabled or destroyed tile from reacting to later entity
        /// events.
        /// </summary>
        private void OnDisable()
        {
            entity.onImpacted -= OnImpacted;
            entity.onAttacked -= OnAttacked;
            entity.onDamaged -= OnDamaged;
            entity.onDie -= OnDie;
        }

        async Task OnImpacted(ImpactRecord record)
        {
            if (triggerCondition == TriggerCondition.OnImpact)
                await TriggerEvent();
        }

        async Task OnAttacked(AttackRecord record)
        {
            if (triggerCondition == TriggerCondition.OnAttack)
                await TriggerEvent();
        }

        async Task OnDamaged(DamageRecord record)
        {
            if (triggerCondition == TriggerCondition.OnDamage)
                await TriggerEvent();
        }

        async Task OnDie(DeathRecord record)
        {
            if (triggerCondition == TriggerCondition.OnDeath)
                await TriggerEvent();
        }

        async Task TriggerEvent()
        {
            Debug.Log("Triggering event");
            // Any other TriggerEventType value falls through with only the log message.
            switch (triggerEvent)
            {
                case TriggerEventType.CustomCallback:
                    if (callback != null)
                        await callback();
                    break;
            }
        }
    }
}

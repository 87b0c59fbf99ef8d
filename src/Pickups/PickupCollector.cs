/*
 * Collects pickups around an entity. On each physics step while enabled, it finds colliders on the
 * pickup mask within a radius measured in steps, calls OnPickup on each Pickup found and raises
 * onPickupCollected. It starts disabled; for a projectile entity it turns on when the projectile
 * starts moving and off when it stops.
 */
using System;
using UnityEngine;
using Vo;

namespace BeastBreaker.Pickups
{
  public class PickupCollector : MonoBehaviour
  {
    public event Action<Pickup> onPickupCollected;

    public LayerMask pickupMask;
    public float pickupRadius { get; set; } = 1;
    /// <summary>
    /// Converts the radius from steps to world units; for example, a radius of 1.5 with a step size
    /// of 100 gives 150.
    /// </summary>
    public float worldRadius => pickupRadius * GameSettings.I.stepSize;
    
    // Private
    Entity entity;
    Collider2D[] overlap;

    void Awake()
    {
      entity = GetComponent<Entity>();
      if (entity.isProjectile)
      {
        entity.projectile.onStartMove += OnProjectileStartMove;
        entity.projectile.onEndMove += OnProjectileEndMove;
      }

      // The buffer is fixed at ten slots, so at most ten colliders are examined per physics step.
      overlap = new Collider2D[10];

      // Disabled until a projectile move starts. For a non-projectile entity, nothing in this
      // class enables it.
      enabled = false;
    }

    void OnDestroy()
    {
      if (entity.isProjectile)
      {
        entity.projectile.onStartMove -= OnProjectileStartMove;
        entity.projectile.onEndMove -= OnProjectileEndMove;
      }
    }

    void OnProjectileStartMove()
    {
      enabled = true;
    }

    void OnProjectileEndMove(Projectile projectile, MovePath path)
    {
      enabled = false;
    }
    
    void FixedUpdate()
    {
      var hitCount = Physics2D.OverlapCircleNonAlloc(transform.position, worldRadius, overlap, pickupMask.value);
      if (hitCount > 0)
      {
        for (int i = 0; i < hitCount; i++)
        {
          var pickup = overlap[i].gameObject.GetComponent<Pickup>();
          if (pickup != null)
          {
            pickup.OnPickup(entity);
            onPickupCollected?.Invoke(pickup);
          }
        }
      }
    }
  }
}

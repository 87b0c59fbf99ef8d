/*
 * Base class for collectible objects. Subclasses define what collection does, and MoveTo tweens
 * the pickup to a position with its collider off so it can't be collected mid-flight.
 */
using DG.Tweening;
using UnityEngine;
using Vo;

namespace BeastBreaker.Pickups
{
  public abstract class Pickup : MonoBehaviour
  {
    public FloatRange moveDuration;

    public abstract void OnPickup(Entity entity);

    public async void MoveTo(Vector2 position)
    {
      var collider = GetComponent<Collider2D>();
      collider.enabled = false;

      await transform.DOMove(position, moveDuration.Range())
        .SetEase(Ease.OutQuart)
        .AsyncWaitForCompletion();
      
      // The collider is re-enabled only after the tween finishes, so the pickup becomes
      // collectable at its destination.
      collider.enabled = true;
    }
  }
}

/*
 * Pickup that adds one to its dagger ability's count when collected. It then pulls itself toward
 * the collecting entity every frame until it is within collectRadius, grants the fight avatar a
 * charge bonus if one is set, and destroys itself.
 */
using System.Collections;
using UnityEngine;

namespace BeastBreaker.Pickups
{
  public class DaggerPickup : Pickup
  {
    [Tooltip("Distance from the avatar the pickup is actually collected")]
    public float collectRadius = 10f;
    [Tooltip("The time it takes for this object to reach the avatar once picked up")]
    public float attractDuration = 0.4f;

    public BeastBreaker.Player.Ability.DaggerAbility ability;
    public int chargeBonusOnPickup = 0;

    // Private data
    Transform picker;

    public override void OnPickup(Entity entity)
    {
      Debug.Log("Dagger collected!");

      // Gain ability daggers
      ability.count.Gain(1);

      // Setup attraction to avatar
      this.picker = entity.transform;
      // The collider is turned off first so the pickup can't be collected again while it flies in.
      this.GetComponent<Collider2D>().enabled = false;
      StartCoroutine(PickupCo());
    }

    IEnumerator PickupCo()
    {
      var startTime = Time.time;
      while (Vector2.Distance(picker.position, transform.position) > collectRadius)
      {
        // The lerp factor grows with elapsed time and reaches 1 at attractDuration; for example,
        // 0.2 s into a 0.4 s pull it moves halfway from its current spot. After that the clamped
        // lerp snaps it onto the picker, which ends the loop.
        transform.position = Vector2.Lerp(transform.position, picker.position, (Time.time - startTime) / attractDuration);
        yield return null;
      }

      // Charge bonus
      if (chargeBonusOnPickup > 0)
        FightManager.I.avatar.charge.Gain(chargeBonusOnPickup);

      Destroy(gameObject);
    }
  }
}

/*
 * Shard pickup that fades in from white when created. When collected, it disables its collider and
 * pulls toward the collecting entity until within collectRadius. It then fades its sprites while
 * doubling its scale, and destroys itself once the scale tween ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace BeastBreaker.Pickups
{
  public class ShardPickup : Pickup
  {
    public float fadeOutDuration = 0.4f;

    [Tooltip("Distance from the avatar the pickup is actually collected")]
    public float collectRadius = 10f;
    [Tooltip("The time it takes for this object to reach the avatar once picked up")]
    public float attractDuration = 0.4f;

    // Private fields
    SpriteRenderer[] sprites;
    Transform picker;

    void Awake()
    {
      sprites = GetComponentsInChildren<SpriteRenderer>();
      // DOColor with From starts each sprite at white and tweens it back to its own colour over
      // half a second.
      foreach (var sprite in sprites)
        sprite.DOColor(Color.white, 0.5f).From();
    }

    public override void OnPickup(Entity entity)
    {
      Debug.Log("Shard collected!");

      // Setup attraction to avatar
      this.picker = entity.transform;
      this.GetComponent<Collider2D>().enabled = false;
      StartCoroutine(PickupCo());
    }

    IEnumerator PickupCo()
    {
      var startTime = Time.time;
      while (Vector2.Distance(picker.position, transform.position) > collectRadius)
      {
        // The lerp factor reaches 1 at attractDuration, after which the shard lands on the picker
        // and the loop exits.
        transform.position = Vector2.Lerp(transform.position, picker.position, (Time.time - startTime) / attractDuration);
        yield return null;
      }

      // Fade out effect on touching avatar
      foreach (var sprite in sprites)
      {
        // Each sprite is set to white first, so all sprites fade out from the same colour.
        sprite.color = Color.white;
        sprite.DOFade(0, fadeOutDuration);
      }

      // Only the scale tween is awaited. It shares fadeOutDuration with the fades, which start in
      // the same frame.
      yield return transform.DOScale(transform.localScale * 2f, fadeOutDuration).WaitForCompletion();

      Destroy(gameObject);
    }
  }
}

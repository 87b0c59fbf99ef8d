/*
 * Spawns pickups when its entity dies. SpawnPickups is static, so other code can also scatter
 * pickups from any point. Each pickup is created at the origin with a random rotation and then
 * tweened outward to a point at a random distance.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Pickups
{
  public class PickupDropper : MonoBehaviour
  {
    [RequireReference] public GameObject prefab;
    public IntRange amount = new IntRange(1, 1);
    public FloatRange angleRandomize = new FloatRange(0, 360);
    public FloatRange scatterDistance = new FloatRange(100, 200);

    // Private
    Entity entity;

    void Awake()
    {
      entity = GetComponent<Entity>();
      entity.onDie += OnEntityDie;
    }

    void OnDestroy()
    {
      entity.onDie -= OnEntityDie;
    }

    void OnEntityDie(Records.DeathRecord record)
    {
      SpawnPickups(prefab, transform.position, amount, angleRandomize, scatterDistance);
    }

    public static void SpawnPickups(GameObject prefab, Vector2 originPos, IntRange amount, FloatRange angleRandomize, FloatRange scatterDistance)
    {
      // The integer Random.Range excludes its max, so the +1 makes amount.max reachable; for
      // example, a range of 1 to 3 yields 1, 2 or 3.
      var amt = Random.Range(amount.min, amount.max + 1);
      for (int i = 0; i < amt; i++)
      {
        // Normalizing keeps only the direction, so the distance comes entirely from
        // scatterDistance.
        var randomCirclePos = Random.insideUnitCircle.normalized;
        var position = originPos + (randomCirclePos * scatterDistance.Range());

        var angle = angleRandomize.Range();
        var pickup = GameObject.Instantiate(prefab, originPos, Quaternion.Euler(0, 0, angle))
          .GetComponent<Pickup>();

        // Send to random position around
        pickup.MoveTo(position);
      }
    }
  }
}

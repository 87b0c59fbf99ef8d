/*
 * Unparents this object when the entity it is attached to dies. It keeps a single death
 * subscription, which moves to the new entity on reattach and is removed on death or on destroy.
 */
using UnityEngine;

namespace BeastBreaker.Pickups
{
  public class DetachOnParentDie : MonoBehaviour
  {
    Entity parent;

    public void OnAttachToObject(Entity entity)
    {
      if (parent != null) parent.onDie -= OnParentDied;
      parent = entity;
      parent.onDie += OnParentDied;
    }

    void OnParentDied(Records.DeathRecord record)
    {
      parent.onDie -= OnParentDied;
      // Moving to the scene root keeps this object from being destroyed along with the dead
      // parent's hierarchy.
      transform.SetParent(null);
    }

    void OnDestroy()
    {
      if (parent != null) parent.onDie -= OnParentDied;
    }
  }
}

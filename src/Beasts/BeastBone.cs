using System.Collections.Generic;
using UnityEngine;
using Vo;
using BeastBreaker.Data;
using BeastBreaker.Records;
using BeastBreaker.Beasts.Parts;

namespace BeastBreaker.Beasts
{
	// Bone Object under a Beast Skeleton
	[SelectionBase]
	public class BeastBone : MonoBehaviour
	{
		public bool isAlive => !didDie;
		public bool didDie { get; private set; }
        [Tooltip("Bones that will die when this bone dies")]
        public List<BeastBone> linkedBones;

        // Called by this or a boss beast's script to kill a branch by given entity
        public void Die(DeathRecord record)
		{
            didDie = true;
            var beast = GetComponentInParent<Beast>();
            // Doesn't deliver a result, since it does not include corpse claim prompts or anything like that
            ExecuteOnChildComponents<Entity>(this, (entity) => {
				// Scales are removed from the beast as they die, so the beast stops tracking them.
				entity.Die(record.attackingEntity, record.diedFromTouch, false, false);
                // Remove scales from this beast
                if (entity.TryGetComponent<BeastScale>(out BeastScale scale))
                {
                    beast.RemoveScale(scale);
                }
            });

            ExecuteOnChildComponents<BeastBarrier>(this, (barrier) => barrier.Hide());
            // Recursive remove children
            foreach (BeastBone linkedBone in linkedBones)
			{
                linkedBone.Die(record);
                // Cores of linked bones are dropped from destroyedCores so they cannot regrow
                // while their branch is dead.
                ExecuteOnChildComponents<BeastCore>(linkedBone, (core) => beast.destroyedCores.Remove(core));
			}
        }

		// Restores the parts of this branch
		public void Regenerate()
		{
            didDie = false;
            var beast = GetComponentInParent<Beast>();
            ExecuteOnChildComponents<Entity>(this, (entity) => {
                // Add scales back to this beast
                if (entity.TryGetComponent<BeastScale>(out BeastScale scale))
                {
                    // Restore cached pop data
                    beast.allScales.Add(scale);
                    // Scales are added to the lists with Add, so calling this twice adds
                    // duplicates if those lists allow them.
                    beast.poppedScales.Add(scale);
                }
            });

            ExecuteOnChildComponents<BeastBarrier>(this, (barrier) => barrier.Show());
            // Mark the cores of linked bones as destroyed again so they can regrow
            foreach (BeastBone linkedBone in linkedBones)
            {
                // Only linked bones' cores are re-marked, not this bone's own cores.
                ExecuteOnChildComponents<BeastCore>(linkedBone, (core) => beast.destroyedCores.Add(core));
            }
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = VoHelp.Alpha(Color.red, 0.25f);
            Gizmos.DrawWireSphere(transform.position, 25f);
        }

        /// <summary>
        /// GetComponentsInChildren includes the target itself and any inactive-excluded rules of
        /// Unity apply.
        /// </summary>
        void ExecuteOnChildComponents<T>(MonoBehaviour target, System.Action<T> func) where T : Component
        {
            T[] components = target.GetComponentsInChildren<T>();
            foreach (T component in components)
            {
                func(component);            
            }
        }
    }
}

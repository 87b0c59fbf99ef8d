/*
 * Destroys its GameObject on the first frame its particle system is not emitting; Reset fills in
 * the reference in the editor.
 */
using UnityEngine;

namespace BeastBreaker
{
    public class ParticleSelfDestruct : MonoBehaviour
    {
        public ParticleSystem particles;

        private void Reset()
        {
            this.particles = this.GetComponent<ParticleSystem>();
        }

        private void Update()
        {
            if (!this.particles.isEmitting)
                Destroy(this.gameObject);
        }
    }
}

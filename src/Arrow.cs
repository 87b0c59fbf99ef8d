using System.Collections;
using UnityEngine;

namespace BeastBreaker
{
    [RequireComponent(typeof(Projectile))]
    public class Arrow : MonoBehaviour
    {
        public Sprite icon;

        public Projectile projectile { get; private set; }

        private void Awake()
        {
            projectile = GetComponent<Projectile>(); // a bit slow but this wont get called except when spawning (?)
            projectile.onEndMove += OnEndMove;
        }

        private void OnEndMove(Projectile projectile, MovePath path)
        {
            // Destruction waits a frame so the remaining onEndMove listeners and the caller still
            // see a live object.
            StartCoroutine(DestroyNextFrameCo());
        }

        private IEnumerator DestroyNextFrameCo()
        {
            // Destroy this object next frame
            yield return null;
            Destroy(gameObject);
        }
    }
}

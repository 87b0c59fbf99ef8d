using System.Collections;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Records;
using UnityEngine;
using Vo;

namespace BeastBreaker.Rendering {
    /// <summary>
    /// Component that controls the beast tiles flashing based on
    /// damage or power or whatever the world tells us we need apparently
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Entity))]
    [RequireComponent(typeof(Tile))]
    public class EntityTileFlash : MonoBehaviour {
        public Entity entity { get; private set; }
        public Tile tile { get; private set; }
        
        int animId;

        void Awake() {
            entity = GetComponent<Entity>();
            tile = GetComponent<Tile>();
            entity.onDamaged += OnDamaged;
            entity.onDie += OnDie;
            entity.onResurrect += OnResurrect;
        }

        void OnDestroy() {
            entity.onDamaged -= OnDamaged;
            entity.onDie -= OnDie;
            entity.onResurrect -= OnResurrect;
        }

        void OnDamaged(DamageRecord damage) {
            // White flash lasting 0.2 s. The final argument is passed as the number 1.
            tile.Flash(Color.white, 0.2f, 1);
        }

        void OnDie(DeathRecord death) {
            tile.DisableCollision();
            // Faint white flash lasting 0.2 s. Collision is off at once, and the tile hides after
            // a short delay.
            tile.Flash(Color.white.Alpha(0.35f), 0.2f, 1);
            StartCoroutine(DieCo());
        }

        void OnResurrect() {
            tile.EnableCollision();
            tile.Show();
            tile.ClearFlash();
            // Invalidates a pending DieCo so a revived tile is not hidden.
            animId++;
        }

        IEnumerator DieCo() {
            animId++;
            const float VISUAL_DELAY = 0.2f;
            int id = animId;
            // Just wait a soft while before hiding
            yield return new WaitForSeconds(VISUAL_DELAY);
            // Don't disable us if the beast has risen again
            if (id != animId) yield break;
            
            tile.Hide();
        }
    }
}

/*
 * Writes two glass shader values into the tile's material block and applies the block whenever the
 * component wakes, resets or is edited; the tile is fetched on first use.
 */
using UnityEngine;

namespace BeastBreaker.Rendering {
    [RequireComponent(typeof(Beasts.Tiles.Tile))]
    [ExecuteAlways]
    public class GlassMaterial : MonoBehaviour {
        public bool autoTilt = true;
        
        [HideIfBool("autoTilt")]
        public float glossTilt = 0;
        
        Beasts.Tiles.Tile _tile;
        public Beasts.Tiles.Tile tile {
            get {
                if (_tile == null) _tile = GetComponent<Beasts.Tiles.Tile>();
                return _tile;
            }
        }

        void Awake() {
            UpdateMaterial();
        }

        void Reset() {
            UpdateMaterial();
        }

        void OnValidate() {
            UpdateMaterial();
        }
        
        void UpdateMaterial() {
            // GlossTilt follows the tile's orderInLayer unless autoTilt is off, and ColorTilt is
            // rolled again between 0 and 6.28 on every call.
            tile.matBlock.SetFloat("GlossTilt", autoTilt ? tile.orderInLayer : glossTilt);
            tile.matBlock.SetFloat("ColorTilt", Random.Range(0f,6.28f));
            tile.ApplyMaterialBlock();
        }
    }
}

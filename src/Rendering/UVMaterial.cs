/*
 * Sends texture, rotation, tiling and offset to this object's renderer through a lazily created
 * property block whenever the component wakes, resets or is edited, and keeps the uniform and
 * per-axis scale fields in step.
 */
using UnityEngine;

namespace BeastBreaker.Rendering {
    [ExecuteAlways]
    public class UVMaterial : MonoBehaviour {
        public bool uniformScale = true;
        [ShowIfBool("uniformScale")]
        public float scale = 1;

        [HideIfBool("uniformScale")]
        public Vector2 tiling = Vector2.one;
        public Vector2 offset = Vector2.zero;
        
        public Texture2D texture;
        [ShowIfBool("uniformScale")]
        public bool flipX;
        [ShowIfBool("uniformScale")]
        public bool flipY;
        
        [Range(-180,180)]
        public float rotation;
        
        MaterialPropertyBlock _matBlock;
        public MaterialPropertyBlock matBlock {
            get {
                if (_matBlock == null) _matBlock = new MaterialPropertyBlock();
                return _matBlock;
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

        /// <summary>
        /// Uniform mode derives tiling from scale and the flips, so scale 2 with flipX gives (-2,
        /// 2). Per-axis mode reads scale from the absolute x tiling and the flips from the signs,
        /// so switching modes keeps the values.
        /// </summary>
        protected void UpdateMath() {
            if (uniformScale) {
                tiling = new Vector2(scale * (flipX ? -1 : 1), scale * (flipY ? -1 : 1));
            } else {
                scale = Mathf.Abs(tiling.x);
                flipX = tiling.x < 0;
                flipY = tiling.y < 0;
            }
        }

        protected virtual void UpdateMaterial() {
            UpdateMath();
            
            Renderer rend = GetComponent<Renderer>();
            // Without a renderer nothing is sent, and a null texture leaves whatever texture the
            // block already holds.
            if (rend == null) return;
            if (texture != null) matBlock.SetTexture("Sprite", texture);
            matBlock.SetFloat("SpriteRotation", rotation);
            matBlock.SetVector("SpriteTiling", tiling);
            matBlock.SetVector("SpriteOffset", offset);
            rend.SetPropertyBlock(matBlock);
        }
    }
}

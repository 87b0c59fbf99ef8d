/*
 * Writes UV sprite settings into the sibling Tile's material block instead of a shared material,
 * in edit mode as well as play mode.
 */
using UnityEngine;

namespace BeastBreaker.Beasts.Tiles
{
    [RequireComponent(typeof(Tile))]
    [ExecuteAlways]
    public class UVMaterialTile : Rendering.UVMaterial
    {
        private Tile _tile;
        
        /// <summary>
        /// Fetched on first use and cached afterwards.
        /// </summary>
        public Tile tile
        {
            get
            {
                if (_tile == null)
                    _tile = GetComponent<Tile>();
                return _tile;
            }
        }

        protected override void UpdateMaterial()
        {
            UpdateMath();
            

            // A null texture leaves the Sprite entry untouched, while rotation, tiling and offset
            // are written on every call before the block is applied.
            if (texture != null)
                tile.matBlock.SetTexture("Sprite", texture);
            tile.matBlock.SetFloat("SpriteRotation", rotation);
            tile.matBlock.SetVector("SpriteTiling", tiling);
            tile.matBlock.SetVector("SpriteOffset", offset);
            tile.ApplyMaterialBlock();
        }
    }
}

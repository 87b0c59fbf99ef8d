/*
 * Component that caches its required TileShape on Awake so other code can read it.
 */
using BeastBreaker.Beasts.Tiles;
using UnityEngine;

namespace BeastBreaker
{
    [RequireComponent(typeof(TileShape))]
    public class PackingPolygon : MonoBehaviour
    {
        public TileShape shape { get; private set; }

        private void Awake()
        {
            this.shape = GetComponent<TileShape>();
        }
    }
}

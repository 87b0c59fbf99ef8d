/*
 * Caches the TileShape in Awake and tests points against its world-space path, so ContainsPoint
 * must not run before Awake.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Tiles
{
    [RequireComponent(typeof(TileShape))]
    public class TriggerArea : MonoBehaviour
    {
        public TileShape shape { get; private set; }

        private void Awake()
        {
            shape = GetComponent<TileShape>();
        }

        public bool ContainsPoint(Vector3 point)
        {
            return VoHelp2D.IsPointInPolygon(point, shape.GetPath());
        }
    }
}

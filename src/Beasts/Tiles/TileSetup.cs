/*
 * An empty component whose attributes only require a TileShape and enable edit-mode execution.
 */
using UnityEngine;

namespace BeastBreaker.Beasts.Tiles
{
    [SelectionBase]
    [ExecuteInEditMode]
    [RequireComponent(typeof(TileShape))]
    public class TileSetup : MonoBehaviour
    {
        
    }
}

/*
 * Caches the LineRenderer on this object so pooled aim segments can be drawn through it.
 */
using UnityEngine;

namespace BeastBreaker.Player
{
    public class AimLine : MonoBehaviour
    {
        #region Properties
        public LineRenderer line { get; private set; }
        #endregion

        #region Unity Messages
        private void Awake()
        {
            line = GetComponent<LineRenderer>();
        }
        #endregion
    }
}

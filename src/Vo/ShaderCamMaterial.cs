using UnityEngine;

namespace BeastBreaker.Effects
{
    /// <summary>
    /// Marks an object whose material is drawn through the effects camera; it holds no state the
    /// scripts read.
    /// </summary>
    public class ShaderCamMaterial : MonoBehaviour
    {
    }
}

using UnityEngine;

namespace Vo
{
    /// <summary>
    /// The common base of the game's components; it adds no messages, so subclasses declare their
    /// own Awake, Update and the like.
    /// </summary>
    public class VoBehaviour : MonoBehaviour
    {
    }
}

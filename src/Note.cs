/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace BeastBreaker
{
    public class Note : MonoBehaviour
    {
    }
}

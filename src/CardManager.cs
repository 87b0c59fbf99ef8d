/*
 * Empty component that can only be added alongside a Player.Avatar component.
 */
using UnityEngine;

namespace BeastBreaker
{
    [RequireComponent(typeof(Player.Avatar))]
    public class CardManager : MonoBehaviour
    {
    }
}

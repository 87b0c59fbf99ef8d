/*
 * An empty MonoBehaviour with no fields or methods.
 */
using BeastBreaker.Beasts.Tiles;
using UnityEngine;

namespace BeastBreaker.UI {
    public class TurnUI : MonoBehaviour {
    }
}

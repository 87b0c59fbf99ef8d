/*
 * Holds one mutable integer value, set by its constructor.
 */
using UnityEngine;

using BeastBreaker.Resources;

namespace BeastBreaker.Player {
    public class PlayerStatModifier {
        public int value;
        public PlayerStatModifier(int initialValue) {
            value = initialValue;
        }
    }
}

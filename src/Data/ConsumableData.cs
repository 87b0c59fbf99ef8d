using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data
{
    /// <summary>
    /// A consumable item: what the player reads about it, how often it can be used, and the
    /// prefab (carrying a Consumable) that joins the fight.
    /// </summary>
    [CreateAssetMenu(fileName = "NewConsumable", menuName = "Beast Breaker/Consumable")]
    public class ConsumableData : ScriptableObject
    {
        public string displayName;
        [TextArea] public string effectDescription;
        public Sprite icon;
        public int uses = 1;
        public AssetReference battlePrefab;
    }
}

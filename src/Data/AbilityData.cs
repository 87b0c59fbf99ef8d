using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data
{
    /// <summary>
    /// An ability as the player reads it, and the prefab of its PlayerAbility.
    /// </summary>
    [CreateAssetMenu(fileName = "NewAbility", menuName = "Beast Breaker/Ability")]
    public class AbilityData : ScriptableObject
    {
        public string displayName;
        [TextArea] public string impactDescription;
        [TextArea] public string effectDescription;
        public Sprite icon;
        public Color bgColor = Color.white;
        public AssetReference battlePrefab;
    }
}

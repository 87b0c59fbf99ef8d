using BeastBreaker.AssetManagement;
using UnityEngine;

namespace BeastBreaker.Data
{
    /// <summary>
    /// A kind of beast: its name and element as shown, the prefab that fights, and the base stats
    /// that BeastStats starts from.
    /// </summary>
    [CreateAssetMenu(fileName = "NewBeastIdentity", menuName = "Beast Breaker/Beast Identity")]
    public class BeastIdentity : ScriptableObject
    {
        public string displayName = "Beast";
        public string element;
        public AssetReferenceBeast battlePrefab;
        public int strength = 1;
        public int defense = 1;
        public int aggro = 3;
    }
}

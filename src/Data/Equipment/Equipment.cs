using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.Data.Equipment
{
    /// <summary>
    /// A piece of equipment for one weapon type, granting its abilities in the listed order.
    /// </summary>
    [CreateAssetMenu(fileName = "NewEquipment", menuName = "Beast Breaker/Equipment")]
    public class Equipment : ScriptableObject
    {
        public WeaponType weaponType;
        public List<AbilityData> abilities = new List<AbilityData>();

        public IEnumerable<AbilityData> GetAllAbilities() => this.abilities;
    }
}

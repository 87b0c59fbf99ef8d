using System;
using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;

namespace BeastBreaker.Shared
{
    /// <summary>
    /// The equipment the avatar owns and the weapon it fights with.
    /// </summary>
    [Serializable]
    public class AvatarEquipment
    {
        public WeaponType selectedWeapon;
        public List<Equipment> equipped = new List<Equipment>();

        /// <summary>
        /// The equipment for one weapon type, in the order it was equipped.
        /// </summary>
        public IEnumerable<Equipment> GetEquipped(WeaponType weaponType) => this.equipped.Where(x => x.weaponType == weaponType);
    }
}

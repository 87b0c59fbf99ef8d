/*
 * Serializable avatar state; its equipment starts as a fresh AvatarEquipment.
 */
using System;

namespace BeastBreaker.Shared
{
    [Serializable]
    public class AvatarData
    {
        public AvatarEquipment equipment = new AvatarEquipment();
    }
}

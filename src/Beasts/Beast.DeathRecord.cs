/*
 * Plain data record that pairs the entity credited with a kill with the beast that died.
 */
using BeastBreaker.UI;
using BeastBreaker.Player;
using Vo;
using DR = UnityEngine.Serialization.FormerlySerializedAsAttribute;
using BeastBreaker.DamageZones;

namespace BeastBreaker.Beasts
{
    public class BeastDeathRecord
    {
        public Entity attackingEntity;
        public Beast targetBeast;


        /// <summary>
        /// Both references are stored exactly as given, and neither is checked for null.
        /// </summary>
        public BeastDeathRecord(Entity attacker, Beast target)
        {
            attackingEntity = attacker;
            targetBeast = target;
        }
    }
}

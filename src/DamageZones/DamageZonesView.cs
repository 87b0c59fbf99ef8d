/*
 * Component that only holds a required reference to a PrefabPool and defines no behaviour of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;


using Vo;
using BeastBreaker;
using BeastBreaker.Beasts;
using DG.Tweening;


namespace BeastBreaker.DamageZones
{
    public class DamageZonesView : VoBehaviour
    {
        #region Serialized

        [RequireReference]
        public PrefabPool viewPool = null;

        #endregion

    }

}

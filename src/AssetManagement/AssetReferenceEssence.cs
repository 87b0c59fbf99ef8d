/*
 * Asset reference typed to the Battle.Essences.Essence component; its constructor only forwards
 * the GUID string to the base class.
 */
using System;
using BeastBreaker.Beasts;
using UnityEngine;
using VoEditor;
using Vo;
using BeastBreaker.Player;
using BeastBreaker;


namespace BeastBreaker.AssetManagement
{
    [Serializable]
    public class AssetReferenceEssence : AssetReferenceComponent<Battle.Essences.Essence>
    {
        public AssetReferenceEssence(string guid) : base(guid)
        {
            
        }
    }

}

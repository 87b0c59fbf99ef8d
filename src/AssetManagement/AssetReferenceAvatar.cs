/*
 * Asset reference typed to a Player.Avatar component; its constructor passes the GUID string
 * unchanged to the base class.
 */
using System;
using BeastBreaker.Beasts;
using UnityEngine;
using VoEditor;
using BeastBreaker.Player;
using BeastBreaker;


namespace BeastBreaker.AssetManagement
{
    [Serializable]
    public class AssetReferenceAvatar : AssetReferenceComponent<Player.Avatar>
    {
        public AssetReferenceAvatar(string guid) : base(guid)
        {
            
        }
    }

}

/*
 * Asset reference typed to a Beast component; its constructor passes the GUID string unchanged to
 * the base class.
 */
using System;
using BeastBreaker.Beasts;
using UnityEngine;
using VoEditor;
using Vo;
using BeastBreaker;


namespace BeastBreaker.AssetManagement
{
    [Serializable]
    public class AssetReferenceBeast : AssetReferenceComponent<Beast>
    {
        public AssetReferenceBeast(string guid) : base(guid)
        {

        }
    }

}

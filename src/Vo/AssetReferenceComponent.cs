using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace VoEditor
{
    /// <summary>
    /// A reference to a prefab that carries a T component; loading it yields that component.
    /// </summary>
    [Serializable]
    public class AssetReferenceComponent<T> : AssetReference where T : Component
    {
        public AssetReferenceComponent(string guid) : base(guid)
        {
        }

        /// <summary>
        /// Loads the prefab and hands over its T (null, with the error logged, when the key is
        /// unknown).
        /// </summary>
        public AsyncOperationHandle<T> LoadAssetAsync()
        {
            return Addressables.ResourceManager.CreateChainOperation(this.LoadAssetAsync<GameObject>(), loaded =>
                Addressables.ResourceManager.CreateCompletedOperation(loaded.Result != null ? loaded.Result.GetComponent<T>() : null, null));
        }
    }
}

// Stand-in for Unity's Addressables package (UnityEngine.AddressableAssets, ResourceManagement):
// keys and addresses resolve in a table that the host fills with Addressables.Register; loads and
// instantiations complete at the start of the next frame, on the loop (or at once on
// WaitForCompletion), and hand their result through AsyncOperationHandle<T>.Task (default, with
// the error logged, for an unknown key).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            this.m_AssetGUID = guid;
        }

        public virtual object RuntimeKey => this.m_AssetGUID;

        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return Addressables.InstantiateAsync(this.RuntimeKey, parent, instantiateInWorldSpace);
        }

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            return Addressables.LoadAssetAsync<TObject>(this.RuntimeKey);
        }
    }

    public static class Addressables
    {
        private static readonly Dictionary<object, Object> table = new Dictionary<object, Object>();
        private static readonly List<Action> pending = new List<Action>();

        public static ResourceManager ResourceManager { get; } = new ResourceManager();

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.frameStart.Add(Complete);
            EngineLoop.reset.Add(() =>
            {
                table.Clear();
                pending.Clear();
            });
        }

        /// <summary>Makes asset loadable under key (an asset GUID or an address).</summary>
        public static void Register(string key, Object asset)
        {
            table[key] = asset;
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            return Later(key, asset => asset is TObject found ? found : Missing<TObject>(key));
        }

        /// <summary>A copy of the prefab at key, made as Instantiate makes it.</summary>
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return Later(key, asset => asset is GameObject prefab ? Object.Instantiate(prefab, parent, instantiateInWorldSpace) : Missing<GameObject>(key));
        }

        private static T Missing<T>(object key)
        {
            Debug.LogError($"InvalidKeyException: No {typeof(T).Name} is registered under the key '{key}'.");
            return default;
        }

        private static AsyncOperationHandle<T> Later<T>(object key, Func<Object, T> work)
        {
            var source = new TaskCompletionSource<T>();
            pending.Add(() =>
            {
                T result = default;
                try
                {
                    result = work(table.TryGetValue(key ?? "", out Object asset) ? asset : null);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                source.SetResult(result);
            });
            return new AsyncOperationHandle<T>(source.Task);
        }

        internal static void Complete()
        {
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action action in due) action();
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        internal AsyncOperationHandle(Task<TObject> task)
        {
            this.Task = task;
        }

        public Task<TObject> Task { get; }
        public bool IsDone => this.Task.IsCompleted;
        public TObject Result => this.Task.IsCompleted ? this.Task.Result : default;

        /// <summary>Completes the pending loads now, as a synchronous load does, and returns this one's result.</summary>
        public TObject WaitForCompletion()
        {
            AddressableAssets.Addressables.Complete();
            return this.Result;
        }
    }
}

namespace UnityEngine.ResourceManagement
{
    public class ResourceManager
    {
        public AsyncOperationHandle<TObject> CreateCompletedOperation<TObject>(TObject result, string errorMsg)
        {
            if (!string.IsNullOrEmpty(errorMsg)) Debug.LogError(errorMsg);
            return new AsyncOperationHandle<TObject>(Task.FromResult(result));
        }

        /// <summary>An operation that waits for dependentOp, then for the one callback starts from it.</summary>
        public AsyncOperationHandle<TObject> CreateChainOperation<TObject, TObjectDependency>(AsyncOperationHandle<TObjectDependency> dependentOp, Func<AsyncOperationHandle<TObjectDependency>, AsyncOperationHandle<TObject>> callback)
        {
            return new AsyncOperationHandle<TObject>(Chain(dependentOp, callback));
        }

        private static async Task<TObject> Chain<TObject, TObjectDependency>(AsyncOperationHandle<TObjectDependency> dependentOp, Func<AsyncOperationHandle<TObjectDependency>, AsyncOperationHandle<TObject>> callback)
        {
            await dependentOp.Task;
            return await callback(dependentOp).Task;
        }
    }
}

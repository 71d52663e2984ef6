// A plain stand-in for the Unity engine's addressable assets: prefabs the host registers under an
// address and labels, loaded at once. Not Unity's code; written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>A finished load: yielding it in a coroutine goes on at once.</summary>
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        public AsyncOperationStatus Status { get; internal set; }
        public TObject Result { get; internal set; }
        public object Current => null;
        public bool MoveNext() => false;
        public void Reset() { }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly List<(string address, Object asset, string[] labels)> assets = new List<(string, Object, string[])>();

        /// <summary>Registers an asset under its address and labels (the host's part).</summary>
        public static void Register(string address, Object asset, params string[] labels) => assets.Add((address, asset, labels));

        public static void Clear() => assets.Clear();

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var found = assets.FirstOrDefault(a => a.address == key as string && a.asset is TObject);
            if (found.asset == null)
            {
                Debug.LogError("InvalidKeyException: no asset at the address '" + key + "'");
                return new AsyncOperationHandle<TObject> { Status = AsyncOperationStatus.Failed };
            }
            return new AsyncOperationHandle<TObject> { Status = AsyncOperationStatus.Succeeded, Result = (TObject)(object)found.asset };
        }

        /// <summary>Calls back once per asset with the label, in the order they were registered.</summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            List<TObject> found = assets.Where(a => a.labels.Contains(key as string) && a.asset is TObject).Select(a => (TObject)(object)a.asset).ToList();
            if (found.Count == 0)
            {
                Debug.LogError("InvalidKeyException: no asset with the label '" + key + "'");
                return new AsyncOperationHandle<IList<TObject>> { Status = AsyncOperationStatus.Failed };
            }
            foreach (TObject asset in found) callback?.Invoke(asset);
            return new AsyncOperationHandle<IList<TObject>> { Status = AsyncOperationStatus.Succeeded, Result = found };
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
    }
}

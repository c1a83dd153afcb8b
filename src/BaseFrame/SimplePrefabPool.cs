/*
 * Free copies are always inactive, because Create and Despawn deactivate them. Spawn activates
 * one, reparents it, and tracks it in _spawned until Despawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// Copies of one prefab: Spawn reuses a despawned copy (or makes one) under the given parent;
    /// Despawn hides a copy and keeps it under the pool's parent.
    /// </summary>
    public class SimplePrefabPool
    {
        private readonly Transform _poolParent;
        private readonly GameObject _prefab;
        private readonly Stack<GameObject> _free = new Stack<GameObject>();
        private readonly List<GameObject> _spawned = new List<GameObject>();

        public SimplePrefabPool(Transform poolParent, GameObject prefab, int preloadCount)
        {
            _poolParent = poolParent;
            _prefab = prefab;
            // An inactive prefab makes every Instantiate produce an inactive copy.
            _prefab.SetActive(false);

            for (int i = 0; i < preloadCount; i++)
                _free.Push(Create());
        }

        public GameObject Spawn(Transform parent)
        {
            GameObject go = _free.Count > 0 ? _free.Pop() : Create();
            // Passing false keeps the copy's local position, rotation and scale under the new
            // parent.
            go.transform.SetParent(parent, false);
            go.SetActive(true);
            _spawned.Add(go);
            return go;
        }

        public void Despawn(GameObject go)
        {
            // Only objects that this pool spawned and has not yet taken back are accepted, so
            // despawning the same object twice does nothing.
            if (_spawned.Remove(go) == false)
                return;

            go.SetActive(false);
            go.transform.SetParent(_poolParent, false);
            _free.Push(go);
        }

        public void ForceDespawnAll()
        {
            // Iterates over a copy because Despawn removes items from _spawned.
            foreach (GameObject go in _spawned.ToArray())
                Despawn(go);
        }

        private GameObject Create()
        {
            GameObject go = Object.Instantiate(_prefab, _poolParent);
            go.SetActive(false);
            return go;
        }
    }
}

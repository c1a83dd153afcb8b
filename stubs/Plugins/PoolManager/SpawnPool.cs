// Stand-in for PoolManager (PathologicalGames): a pool of prefab copies. Spawn reuses a despawned copy of
// the prefab or makes a new one with Object.Instantiate (named prefab name + number), activates it and
// sends it OnSpawned; Despawn sends OnDespawned, deactivates it and keeps it under the pool for reuse.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly List<PrefabPool> _prefabPools = new List<PrefabPool>();

        /// <summary>The parent of the pool's copies.</summary>
        public Transform group => transform;

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (Find(prefabPool.prefab) != null) return;
            _prefabPools.Add(prefabPool);
            while (prefabPool.made < prefabPool.preloadAmount)
            {
                Transform copy = Make(prefabPool);
                copy.gameObject.SetActive(false);
                prefabPool.despawned.Add(copy);
            }
        }

        /// <summary>Spawns by prefab name; throws when no prefab pool of that name was created.</summary>
        public Transform Spawn(string prefabName)
        {
            foreach (var prefabPool in _prefabPools)
                if (prefabPool.prefabName == prefabName)
                    return Spawn(prefabPool, group);
            throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab pool named " + prefabName);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform inst = Spawn(prefabName);
            if (inst != null) { inst.position = pos; inst.rotation = rot; }
            return inst;
        }

        /// <summary>With keepTransform false the copy is put back at the prefab's local position and rotation.</summary>
        public Transform Spawn(string prefabName, bool keepTransform)
        {
            Transform inst = Spawn(prefabName);
            if (inst != null && !keepTransform)
            {
                Transform prefab = Find(inst).prefab;
                inst.localPosition = prefab.localPosition;
                inst.localRotation = prefab.localRotation;
            }
            return inst;
        }

        public Transform Spawn(Transform prefab) => Spawn(prefab, group);
        public Transform Spawn(GameObject prefab, Transform parent) => Spawn(prefab.transform, parent);

        /// <summary>Spawns under parent; a prefab new to the pool gets a prefab pool of its own.</summary>
        public Transform Spawn(Transform prefab, Transform parent)
        {
            PrefabPool prefabPool = Find(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            return Spawn(prefabPool, parent);
        }

        Transform Spawn(PrefabPool prefabPool, Transform parent)
        {
            Transform inst;
            prefabPool.spawned.RemoveAll(t => !t);
            prefabPool.despawned.RemoveAll(t => !t);
            if (prefabPool.despawned.Count > 0)
            {
                inst = prefabPool.despawned[0];
                prefabPool.despawned.RemoveAt(0);
            }
            else if (prefabPool.limitInstances && prefabPool.spawned.Count >= prefabPool.limitAmount)
            {
                if (!prefabPool.limitFIFO || prefabPool.spawned.Count == 0) return null;
                inst = prefabPool.spawned[0];
                Despawn(inst);
                prefabPool.despawned.Remove(inst);
            }
            else
            {
                inst = Make(prefabPool);
            }
            prefabPool.spawned.Add(inst);
            inst.SetParent(parent, false);
            inst.SetAsLastSibling();
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        Transform Make(PrefabPool prefabPool)
        {
            Transform copy = Instantiate(prefabPool.prefab, group, false);
            copy.name = prefabPool.prefabName + (++prefabPool.made).ToString("000");
            return copy;
        }

        public bool IsSpawned(Transform instance)
        {
            foreach (var prefabPool in _prefabPools)
                if (prefabPool.spawned.Contains(instance)) return true;
            return false;
        }

        public void Despawn(Transform instance) => Despawn(instance, group);

        public void Despawn(Transform instance, Transform parent)
        {
            PrefabPool prefabPool = Find(instance);
            if (prefabPool == null || !prefabPool.spawned.Remove(instance)) return;
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent, false);
            prefabPool.despawned.Add(instance);
        }

        public void Despawn(Transform instance, float seconds, Transform parent)
        {
            if (gameObject.activeInHierarchy) StartCoroutine(DespawnAfter(instance, seconds, parent));
            else Despawn(instance, parent);
        }

        IEnumerator DespawnAfter(Transform instance, float seconds, Transform parent)
        {
            yield return new WaitForSeconds(seconds);
            Despawn(instance, parent);
        }

        /// <summary>The prefab pool of a prefab, or of one of its copies.</summary>
        PrefabPool Find(Transform prefabOrCopy)
        {
            foreach (var prefabPool in _prefabPools)
                if (prefabPool.prefab == prefabOrCopy || prefabPool.spawned.Contains(prefabOrCopy) || prefabPool.despawned.Contains(prefabOrCopy))
                    return prefabPool;
            return null;
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }
    }
}

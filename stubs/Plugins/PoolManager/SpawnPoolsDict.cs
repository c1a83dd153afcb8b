// Stand-in for PoolManager (PathologicalGames): the table of pools; Create makes a pool on a new GameObject.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        /// <summary>Throws KeyNotFoundException for a pool that was never created.</summary>
        public SpawnPool this[string poolName] => _pools[poolName];

        public bool ContainsKey(string poolName) => _pools.TryGetValue(poolName, out var pool) && pool;

        public SpawnPool Create(string poolName)
        {
            var pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            pool.poolName = poolName;
            _pools[poolName] = pool;
            return pool;
        }

        internal void Remove(SpawnPool pool)
        {
            if (pool.poolName != null && _pools.TryGetValue(pool.poolName, out var known) && ReferenceEquals(known, pool))
                _pools.Remove(pool.poolName);
        }
    }
}

// Stand-in for PoolManager (PathologicalGames): the copies of one prefab in a pool, with its preload and
// limit settings.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount;
        public bool limitInstances;
        public int limitAmount = 100;
        /// <summary>At the limit, the oldest spawned copy is taken back and spawned again (else Spawn gives null).</summary>
        public bool limitFIFO;

        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        internal int made;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal string prefabName => prefab.name;
    }
}

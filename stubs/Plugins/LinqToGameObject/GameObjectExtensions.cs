// Stand-in for LINQ to GameObject (Unity.Linq): walking a GameObject's hierarchy as sequences.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        /// <summary>The direct children, in sibling order.</summary>
        public static IEnumerable<GameObject> Children(this GameObject origin)
        {
            foreach (Transform child in origin.transform)
                yield return child.gameObject;
        }
    }
}

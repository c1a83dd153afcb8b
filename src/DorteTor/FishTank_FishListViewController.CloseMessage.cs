/*
 * Holds an empty marker message type and a helper that puts a prefab copy under a parent.
 */
using UnityEngine;

namespace DorteTor
{
    public partial class FishTank_FishListViewController
    {
        /// <summary>Published when the fish list closes.</summary>
        public class CloseMessage
        {
        }

        private GameObject CreateChild(GameObject parent, GameObject prefab)
        {
            // Passing false keeps the prefab's local position and rotation relative to the parent.
            var child = Instantiate(prefab, parent.transform, false);
            // The copy's scale is forced to one, whatever scale the prefab carried.
            child.transform.localScale = Vector3.one;
            return child;
        }
    }
}

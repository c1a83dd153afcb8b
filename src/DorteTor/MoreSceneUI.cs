using BaseFrame;
using UnityEngine;

namespace DorteTor
{
    /// <summary>
    /// The "more games" view (prefab "Prefabs/0_Pool/UI/MoreSceneUI"). Its close button ends the
    /// view; the title, which waits for isMoreGameClose, then goes on.
    /// </summary>
    public class MoreSceneUI : MonoBehaviour
    {
        public void OnClickClose()
        {
            BF_App.Instance.isMoreGameClose = true;
            Destroy(gameObject);
        }
    }
}

using BaseFrame;
using UnityEngine;

namespace DorteTor
{
    /// <summary>
    /// The "more games" view: ready once its view prefab is loaded.
    /// </summary>
    public class MoreManager : BF_Singleton<MoreManager>
    {
        private const string VIEW_PATH = "Prefabs/0_Pool/UI/MoreSceneUI";

        public bool isMoreViewOk()
        {
            return Resources.Load<GameObject>(VIEW_PATH) != null;
        }
    }
}

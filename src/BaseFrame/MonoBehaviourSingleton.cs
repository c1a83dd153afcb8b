using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The name the platform and ads wrappers use for BF_Singleton_MonoBehaviour.
    /// </summary>
    public class MonoBehaviourSingleton<T> : BF_Singleton_MonoBehaviour<T> where T : MonoBehaviour
    {
    }
}

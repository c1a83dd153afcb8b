using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The name the atlas manager uses for BF_Singleton_MonoBehaviour.
    /// </summary>
    public class SingletonMonoBehaviour<T> : BF_Singleton_MonoBehaviour<T> where T : MonoBehaviour
    {
    }
}

using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// Component singleton. Instance is the component already in the scene, or a new object holding
    /// it. A root object is kept across scene changes; a second copy destroys itself.
    /// </summary>
    public class BF_Singleton_MonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this as T;
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
        }
    }
}

using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The root of a scene. The navigation initializes it with the parameters of the scene change;
    /// the first scene, loaded by the engine, initializes itself on Start without parameters.
    /// Finalized runs when the scene is left.
    /// </summary>
    public class SceneController : MonoBehaviour
    {
        public bool IsInited { get; private set; }

        private void Start()
        {
            if (IsInited == false)
                Initialize(null);
        }

        public virtual void Initialize(Parameters parameters)
        {
            IsInited = true;
        }

        public virtual void Finalized()
        {
            IsInited = false;
        }
    }
}

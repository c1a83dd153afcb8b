using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The main component of a scene that BF_SceneManager changes: it despawns what the scene
    /// spawned before the scene is left.
    /// </summary>
    public abstract class IBaseSceneMain : MonoBehaviour
    {
        public abstract void AllDespawn();
    }
}

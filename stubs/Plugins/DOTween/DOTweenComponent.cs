// Stand-in for DOTween (DG.Tweening): the hidden runner kept across scenes that moves the tweens each frame.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}

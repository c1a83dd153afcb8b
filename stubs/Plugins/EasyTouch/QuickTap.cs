// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): a tap on this object. There is no touch screen here: the
// host (the Player) raises the tap with Tap(), e.g. "call path Tap".
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HedgehogTeam.EasyTouch
{
    public class QuickTap : MonoBehaviour
    {
        [Serializable]
        public class OnTap : UnityEvent<Gesture> { }

        public OnTap onTap = new OnTap();

        /// <summary>A tap on this object: raises onTap while the component is active and enabled.</summary>
        public void Tap()
        {
            if (isActiveAndEnabled && onTap != null) onTap.Invoke(new Gesture());
        }
    }
}

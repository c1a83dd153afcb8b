// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): a swipe over this object. There is no touch screen here:
// the host (the Player) raises the swipe with Swipe(x, y), e.g. "call path Swipe 90 0".
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HedgehogTeam.EasyTouch
{
    public class QuickSwipe : MonoBehaviour
    {
        [Serializable]
        public class OnSwipeAction : UnityEvent<Gesture> { }

        public OnSwipeAction onSwipeAction = new OnSwipeAction();

        /// <summary>A swipe of (x, y) screen pixels: raises onSwipeAction while the component is active and enabled.</summary>
        public void Swipe(float x, float y)
        {
            if (isActiveAndEnabled && onSwipeAction != null) onSwipeAction.Invoke(new Gesture { swipeVector = new Vector2(x, y) });
        }
    }
}

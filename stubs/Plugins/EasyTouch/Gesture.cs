// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): what a recognized gesture tells its listeners.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        /// <summary>The swipe's movement on the screen, in pixels.</summary>
        public Vector2 swipeVector;
    }
}

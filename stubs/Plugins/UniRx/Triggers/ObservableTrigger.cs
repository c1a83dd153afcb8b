// Stand-in for UniRx (UniRx.Triggers): finds or adds the trigger component that turns an engine message of
// a GameObject into a stream.
using UnityEngine;

namespace UniRx.Triggers
{
    public static class ObservableTrigger
    {
        public static T Get<T>(GameObject gameObject) where T : Component
        {
            T trigger = gameObject.GetComponent<T>();
            return trigger != null ? trigger : gameObject.AddComponent<T>();
        }
    }
}

// Stand-in for DOTween (DG.Tweening): control of a running tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>False once the tween is killed or, having ended, killed by itself.</summary>
        public static bool IsActive(this Tween t) => t != null && t.active;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Goto(float.MaxValue);
            t.active = false;
            DOTween.Remove(t);
        }

        /// <summary>Tweens play as soon as they are made, so this only hands the tween back.</summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }
}

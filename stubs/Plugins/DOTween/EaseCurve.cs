// Stand-in for DOTween (DG.Tweening): the easing curves, progress 0..1 in, eased progress out.
using System;

namespace DG.Tweening
{
    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                default: return t;
            }
        }
    }
}

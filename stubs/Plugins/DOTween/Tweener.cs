// Stand-in for DOTween (DG.Tweening): a tween of one value of a target. The start value is read when the
// tween first runs (after its delay, or when its sequence reaches it); the value then follows the eased
// progress to the end value.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        readonly float _duration;
        readonly UnityEngine.Object _target;
        readonly Func<Action<float>> _begin;
        Action<float> _set;

        /// <param name="begin">Reads the start value and gives the setter of the value at a progress of 0..1.</param>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            _target = target;
            _duration = duration;
            _begin = begin;
            DOTween.Add(this);
        }

        internal override float Duration => _duration;

        internal override object Target => _target;

        internal override bool TargetGone => !ReferenceEquals(_target, null) && !_target;

        internal override void Apply(float elapsed, bool done)
        {
            if (_set == null) _set = _begin();
            _set(done || _duration <= 0f ? 1f : EaseCurve.Evaluate(ease, elapsed / _duration));
        }
    }
}

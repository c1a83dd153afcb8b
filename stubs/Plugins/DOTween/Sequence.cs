// Stand-in for DOTween (DG.Tweening): a sequence of tweens placed on one time line. A tween appended starts
// when everything before it has ended; an inserted one at the given time. The sequence runs linearly.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _tweens = new List<KeyValuePair<float, Tween>>();
        float _duration;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        internal override float Duration => _duration;

        public Sequence Append(Tween tween) => Insert(_duration, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            _tweens.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            _duration = Math.Max(_duration, atPosition + tween.FullDuration);
            return this;
        }

        internal override void Apply(float elapsed, bool done)
        {
            foreach (var item in _tweens.ToArray())
                item.Value.Goto(done ? float.MaxValue : elapsed - item.Key);
        }
    }
}

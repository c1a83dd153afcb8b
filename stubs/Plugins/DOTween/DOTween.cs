// Stand-in for DOTween (DG.Tweening): the tween manager. Tweens play at once when made; the runner moves
// them each frame by the engine's Time.deltaTime (scaled time, as DOTween's default update), and a tween
// that has ended is killed. The player loop counts as busy while a tween runs.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _runner;

        static DOTween()
        {
            PlayerLoop.BusyChecks.Add(() => _tweens.Exists(t => t.active));
        }

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween tween)
        {
            if (!_runner)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween) => _tweens.Remove(tween);

        /// <summary>Kills the running tweens whose target is <paramref name="target"/> and gives their count.</summary>
        internal static int Kill(object target, bool complete)
        {
            var killed = _tweens.FindAll(t => t.active && ReferenceEquals(t.Target, target));
            killed.ForEach(t => t.Kill(complete));
            return killed.Count;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.active)
                {
                    tween.position += deltaTime;
                    tween.Goto(tween.position);
                    if (tween.complete) tween.active = false;
                }
                if (!tween.active) _tweens.Remove(tween);
            }
        }
    }
}

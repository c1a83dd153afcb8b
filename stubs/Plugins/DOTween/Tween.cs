// Stand-in for DOTween (DG.Tweening): the base of tweeners and sequences. A tween is moved to a time since
// its start (its delay included) and calls OnUpdate on each move after the delay and OnComplete once at
// its end.
namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool complete;
        internal float position;

        internal abstract float Duration { get; }
        internal float FullDuration => delay + Duration;

        /// <summary>The object whose value the tween moves, or null.</summary>
        internal virtual object Target => null;

        /// <summary>True when the tween's target has been destroyed: the tween is then dropped without callbacks.</summary>
        internal virtual bool TargetGone => false;

        /// <summary>Moves to <paramref name="time"/> seconds since the start, delay included.</summary>
        internal void Goto(float time)
        {
            if (complete || !active) return;
            if (TargetGone) { active = false; return; }
            float elapsed = time - delay;
            if (elapsed < 0f) return;
            bool done = elapsed >= Duration;
            Apply(done ? Duration : elapsed, done);
            onUpdate?.Invoke();
            if (done)
            {
                complete = true;
                onComplete?.Invoke();
            }
        }

        internal abstract void Apply(float elapsed, bool done);
    }
}

// Stand-in for UniRx (UniRx): the main-thread dispatcher. A hidden object kept across scenes advances
// UniRx's scheduler by the engine's Time.deltaTime each frame, so timers follow simulated (scaled) time.
using System;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    public class MainThreadDispatcher : MonoBehaviour
    {
        sealed class EngineTimeScheduler : VirtualTimeScheduler<TimeSpan, TimeSpan>
        {
            protected override TimeSpan Add(TimeSpan absolute, TimeSpan relative) => absolute + relative;
            protected override DateTimeOffset ToDateTimeOffset(TimeSpan absolute) => new DateTimeOffset(absolute.Ticks, TimeSpan.Zero);
            protected override TimeSpan ToRelative(TimeSpan timeSpan) => timeSpan;
        }

        static readonly EngineTimeScheduler _scheduler = new EngineTimeScheduler();
        static MainThreadDispatcher _instance;

        internal static IScheduler Scheduler
        {
            get
            {
                if (!_instance)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MainThreadDispatcher>();
                }
                return _scheduler;
            }
        }

        void Update()
        {
            _scheduler.AdvanceBy(TimeSpan.FromSeconds(Time.deltaTime));
        }
    }
}

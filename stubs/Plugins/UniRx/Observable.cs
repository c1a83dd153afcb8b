// Stand-in for UniRx (UniRx): the operators the game uses, handed on to System.Reactive; timers run on the
// engine's simulated (scaled) time; streams can end with their component's GameObject.
using System;
using UniRx.Triggers;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) => Rx.Select(source, selector);
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        /// <summary>0, 1, 2, ... one each period of simulated time.</summary>
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, MainThreadDispatcher.Scheduler);

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) =>
            Rx.TakeUntil(source, ObservableTrigger.Get<ObservableDestroyTrigger>(target.gameObject).OnDestroyAsObservable());

        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) =>
            Rx.TakeUntil(source, ObservableTrigger.Get<ObservableEnableTrigger>(target.gameObject).OnDisableAsObservable());
    }
}

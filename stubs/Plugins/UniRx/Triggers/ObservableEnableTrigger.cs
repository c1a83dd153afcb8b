// Stand-in for UniRx (UniRx.Triggers): a stream that fires each time its GameObject or component is
// disabled.
using System;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx.Triggers
{
    [DisallowMultipleComponent]
    public class ObservableEnableTrigger : MonoBehaviour
    {
        readonly Subject<Unit> _onDisable = new Subject<Unit>();

        void OnDisable() => _onDisable.OnNext(Unit.Default);

        void OnDestroy() => _onDisable.OnCompleted();

        public IObservable<Unit> OnDisableAsObservable() => _onDisable;
    }
}

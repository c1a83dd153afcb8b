// Stand-in for UniRx (UniRx.Triggers): a stream that fires once when its GameObject is destroyed.
using System;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx.Triggers
{
    [DisallowMultipleComponent]
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly AsyncSubject<Unit> _onDestroy = new AsyncSubject<Unit>();

        void OnDestroy()
        {
            _onDestroy.OnNext(Unit.Default);
            _onDestroy.OnCompleted();
        }

        public IObservable<Unit> OnDestroyAsObservable() => _onDestroy;
    }
}

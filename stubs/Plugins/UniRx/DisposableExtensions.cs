// Stand-in for UniRx (UniRx): a subscription that ends when its component's GameObject is destroyed.
using System;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            ObservableTrigger.Get<ObservableDestroyTrigger>(gameObjectComponent.gameObject).OnDestroyAsObservable()
                .Subscribe(_ => disposable.Dispose());
            return disposable;
        }
    }
}

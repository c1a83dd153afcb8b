// Stand-in for UniRx (UniRx): a value that tells its subscribers its current value and every change.
using System;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }
}

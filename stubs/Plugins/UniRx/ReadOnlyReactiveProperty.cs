// Stand-in for UniRx (UniRx): a read-only view of a stream that keeps its latest value and hands it to
// each new subscriber, then passes on the changes.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        T _value;
        bool _hasValue;
        readonly Subject<T> _changed = new Subject<T>();

        public ReadOnlyReactiveProperty(IObservable<T> source)
        {
            System.ObservableExtensions.Subscribe(source, OnSourceValue, _changed.OnError, _changed.OnCompleted);
        }

        void OnSourceValue(T value)
        {
            if (_hasValue && EqualityComparer<T>.Default.Equals(_value, value)) return;
            _value = value;
            _hasValue = true;
            _changed.OnNext(value);
        }

        public T Value => _value;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (_hasValue) observer.OnNext(_value);
            return _changed.Subscribe(observer);
        }
    }

    public static class ReactivePropertyExtensions
    {
        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) => new ReadOnlyReactiveProperty<T>(source);
    }
}

// Stand-in for UniRx (UniRx): ReactiveProperty and its serializable kinds. A subscriber gets the current
// value at once, then each new value that differs from the one before. The subject is System.Reactive's.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        [UnityEngine.SerializeField] T _value;
        readonly Subject<T> _changed = new Subject<T>();

        public ReactiveProperty() : this(default(T)) { }
        public ReactiveProperty(T initialValue) { _value = initialValue; }

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                _changed.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(_value);
            return _changed.Subscribe(observer);
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }
}

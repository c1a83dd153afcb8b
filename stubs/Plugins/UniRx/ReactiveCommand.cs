// Stand-in for UniRx (UniRx): a command that can run only while its condition stream last said true;
// subscribers are told each time it runs.
using System;
using System.Reactive.Subjects;

namespace UniRx
{
    public class ReactiveCommand : IObservable<Unit>
    {
        readonly ReactiveProperty<bool> _canExecute;
        readonly Subject<Unit> _executed = new Subject<Unit>();

        public ReactiveCommand(IObservable<bool> canExecuteSource, bool initialValue = true)
        {
            _canExecute = new ReactiveProperty<bool>(initialValue);
            System.ObservableExtensions.Subscribe(canExecuteSource, x => _canExecute.Value = x);
        }

        public IReadOnlyReactiveProperty<bool> CanExecute => _canExecute;

        public bool Execute()
        {
            if (!_canExecute.Value) return false;
            _executed.OnNext(Unit.Default);
            return true;
        }

        public IDisposable Subscribe(IObserver<Unit> observer) => _executed.Subscribe(observer);
    }

    public static class ReactiveCommandExtensions
    {
        public static ReactiveCommand ToReactiveCommand(this IObservable<bool> canExecuteSource, bool initialValue = true) => new ReactiveCommand(canExecuteSource, initialValue);
    }
}

// Stand-in for UniRx (UniRx): the bridges between streams and the engine's UI components.
using System;
using System.Reactive.Disposables;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) =>
            Rx.Create<Unit>(observer =>
            {
                UnityAction call = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(call);
                return Disposable.Create(() => button.onClick.RemoveListener(call));
            });

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) =>
            System.ObservableExtensions.Subscribe(source, x => text.text = x == null ? "" : x.ToString());

        /// <summary>The button is interactable while the command can run, and a click runs it.</summary>
        public static IDisposable BindTo(this ReactiveCommand command, Button button)
        {
            var canExecute = System.ObservableExtensions.Subscribe(command.CanExecute, x => button.interactable = x);
            UnityAction call = () => command.Execute();
            button.onClick.AddListener(call);
            return Disposable.Create(() =>
            {
                canExecute.Dispose();
                button.onClick.RemoveListener(call);
            });
        }
    }
}

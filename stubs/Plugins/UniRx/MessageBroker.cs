// Stand-in for UniRx (UniRx): the in-process message bus. Publish hands a message to every subscriber of
// its type at once.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public class MessageBroker
    {
        public static readonly MessageBroker Default = new MessageBroker();

        readonly Dictionary<Type, object> _subjects = new Dictionary<Type, object>();

        public void Publish<T>(T message)
        {
            if (_subjects.TryGetValue(typeof(T), out var subject))
                ((Subject<T>)subject).OnNext(message);
        }

        public IObservable<T> Receive<T>()
        {
            if (!_subjects.TryGetValue(typeof(T), out var subject))
                _subjects[typeof(T)] = subject = new Subject<T>();
            return (Subject<T>)subject;
        }
    }
}

using System;
using System.Collections.Generic;

namespace BaseFrame
{
    /// <summary>
    /// Typed messages between screens. A receiver registers a handler per message type and drops
    /// all of them with Unregister; Send calls every handler of the message's type in the order
    /// they were registered.
    /// </summary>
    public class GameMessenger : BF_Singleton<GameMessenger>
    {
        public interface IReceiver
        {
        }

        public class MessageBase
        {
        }

        private class Handler
        {
            public object Receiver;
            public Type MessageType;
            public Delegate Callback;
        }

        private readonly List<Handler> _handlers = new List<Handler>();

        public void Register<T>(object receiver, Action<T> callback)
        {
            _handlers.Add(new Handler { Receiver = receiver, MessageType = typeof(T), Callback = callback });
        }

        public void Unregister(object receiver)
        {
            _handlers.RemoveAll(h => ReferenceEquals(h.Receiver, receiver));
        }

        public void Send<T>() where T : new()
        {
            Send(new T());
        }

        public void Send<T>(T message)
        {
            foreach (Handler handler in _handlers.FindAll(h => h.MessageType == typeof(T)))
                ((Action<T>)handler.Callback)(message);
        }
    }
}

/*
 * A static registry that maps each owner to the IDisposable objects added for it. Dispose(owner)
 * removes the entry and disposes each object in the order it was added.
 */
using System;
using System.Collections.Generic;

namespace BaseFrame
{
    /// <summary>
    /// Subscriptions kept per owner, ended together by Dispose(owner).
    /// </summary>
    public static class DisposableManager
    {
        private static readonly Dictionary<object, List<IDisposable>> _disposables = new Dictionary<object, List<IDisposable>>();

        public static void Add(object owner, IDisposable disposable)
        {
            List<IDisposable> list;
            if (_disposables.TryGetValue(owner, out list) == false)
            {
                list = new List<IDisposable>();
                _disposables.Add(owner, list);
            }
            list.Add(disposable);
        }

        public static void Dispose(object owner)
        {
            List<IDisposable> list;
            if (_disposables.TryGetValue(owner, out list) == false)
                return;

            // Removing the entry first means a repeated Dispose for the same owner returns at
            // once, and an Add made during disposal starts a new list.
            _disposables.Remove(owner);
            foreach (IDisposable disposable in list)
                disposable.Dispose();
        }
    }
}

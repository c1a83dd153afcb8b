using System;
using System.Collections.Generic;

namespace BaseFrame
{
    /// <summary>
    /// Hands work to the main thread: NowThread queues it and BF_App's Update runs the queue.
    /// </summary>
    public class BF_ThreadManager
    {
        private readonly Queue<Action> _queue = new Queue<Action>();

        public void NowThread(Action action)
        {
            lock (_queue)
                _queue.Enqueue(action);
        }

        public void RunQueued()
        {
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                        return;
                    action = _queue.Dequeue();
                }
                action.CallSafe();
            }
        }
    }
}

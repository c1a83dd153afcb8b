using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// A yieldable task: a coroutine that yields it waits while it runs, until Done is called.
    /// </summary>
    public class WaitForTask : CustomYieldInstruction
    {
        public bool IsRunning { get; private set; }

        public WaitForTask(bool isRunning)
        {
            IsRunning = isRunning;
        }

        public override bool keepWaiting
        {
            get { return IsRunning; }
        }

        public void Run()
        {
            IsRunning = true;
        }

        public void Done()
        {
            IsRunning = false;
        }
    }
}

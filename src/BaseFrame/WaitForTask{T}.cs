namespace BaseFrame
{
    /// <summary>
    /// A task that ends with a value, e.g. the button a popup was closed with.
    /// </summary>
    public class WaitForTask<T> : WaitForTask
    {
        public T ReturnValue { get; private set; }

        public WaitForTask(bool isRunning)
            : base(isRunning)
        {
        }

        public void SetReturnValue(T value)
        {
            ReturnValue = value;
            Done();
        }
    }
}

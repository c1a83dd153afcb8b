namespace BaseFrame
{
    /// <summary>
    /// Shows the progress of the patch download: the number of files and their size, then one
    /// step a file.
    /// </summary>
    public interface IXUpdateProgress
    {
        void SetUpdateBarMaxCount(int max, float totalUpdateDataByteSize);
        void AddUpdateCount();
    }
}

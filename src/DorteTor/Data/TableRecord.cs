namespace DorteTor.Data
{
    /// <summary>
    /// A row of a master data table, keyed by its Index.
    /// </summary>
    public abstract class TableRecord
    {
        public int Index;
    }
}

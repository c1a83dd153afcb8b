namespace DorteTor.Data
{
    /// <summary>
    /// A pooled prefab; the Limit* flags are 0 (off) or not.
    /// </summary>
    public class tb_Pool : TableRecord
    {
        public string Category;
        public string Path;
        public string PrefabName;
        public int PreloadAmount;
        public int LimitInstances;
        public int LimitAmount;
        public int LimitFIFO;
    }
}

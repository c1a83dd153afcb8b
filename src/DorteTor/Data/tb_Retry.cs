namespace DorteTor.Data
{
    /// <summary>
    /// Keyed by tb_Fish.RetryType: the cost of each further try, by retry count.
    /// </summary>
    public class tb_Retry : TableRecord
    {
        public int[] CostIndex;
        public int[] CostCount;
    }
}

namespace DorteTor.Data
{
    public class tb_Mastercup : TableRecord
    {
        public int CostIndex;
        public int CostCount;
    }
}

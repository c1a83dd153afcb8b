/*
 * Mastercup row: its type and the cost item's index and count.
 */
namespace DorteTor.Data
{
    public class tb_Mastercup : TableRecord
    {
        public int MastercupType;
        public int CostIndex;
        public int CostCount;
    }
}

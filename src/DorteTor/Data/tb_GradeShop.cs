/*
 * A grade shop row: what it gives (type, index, count) and what it costs, with a lookup by Index
 * that returns null when the row is absent.
 */
namespace DorteTor.Data
{
    public class tb_GradeShop : TableRecord
    {
        public int GradeGroup;
        public int ItemType;
        public int ItemIndex;
        public int ItemCount;
        public int CostIndex;
        public int CostCount;

        public static class Manager
        {
            public static tb_GradeShop GetItemByIndex(int index)
            {
                return TableData.Instance.Find<tb_GradeShop>(index);
            }
        }
    }
}

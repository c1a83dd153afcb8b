/*
 * A daily supplies row naming a product id, with a lookup by Index that gives null when the row is
 * absent.
 */
namespace DorteTor.Data
{
    public class tb_DailySupplies : TableRecord
    {
        public int ProductId;

        public static class Manager
        {
            public static tb_DailySupplies GetItemByIndex(int index)
            {
                return TableData.Instance.Find<tb_DailySupplies>(index);
            }
        }
    }
}

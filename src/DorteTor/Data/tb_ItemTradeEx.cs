/*
 * Trade row: the item it gives (type and index), a cost, and the needed items as arrays of type,
 * index and count.
 */
namespace DorteTor.Data
{
    public class tb_ItemTradeEx : TableRecord
    {
        public int TabType;
        public int ItemType;
        public int ItemIndex;
        public int CostIndex;
        public int Cost;
        public int[] NeedItemType_Normalized;
        public int[] NeedItemIndex_Normalized;
        public int[] NeedItemCount_Normalized;
    }
}

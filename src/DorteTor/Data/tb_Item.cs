/*
 * An item row with its name and explanation read under tb_Item_name_<Index> and
 * tb_Item_explain_<Index>, and a lookup that returns the tb_ItemEx row or null.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_Item : TableRecord
    {
        public int ItemType;
        public int Rarity;
        public int ItemLevel;
        public int TierMatch;
        /// <summary>
        /// Compared with the equipped items' set type to count set pieces, and also used as the set
        /// option row index.
        /// </summary>
        public int ItemSetType;
        public int Durability;
        public int DurabilityRepair;
        public int SalesCost;

        public string GetName()
        {
            return TableExtension.Text("tb_Item", "name", Index, eTextCategory.tb_Item);
        }

        public string GetExplain()
        {
            return TableExtension.Text("tb_Item", "explain", Index, eTextCategory.tb_Item);
        }

        public static class Manager
        {
            public static tb_ItemEx GetItemByIndex(int index)
            {
                return TableData.Instance.GetItem(index);
            }
        }
    }
}

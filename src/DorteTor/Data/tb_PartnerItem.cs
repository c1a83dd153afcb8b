/*
 * Partner item row with a type and a rarity; its name is table text keyed by Index. Manager
 * returns the extended tb_PartnerItemEx row for an index through TableData.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_PartnerItem : TableRecord
    {
        public int ItemType;
        public int Rarity;

        public string GetName()
        {
            return TableExtension.Text("tb_PartnerItem", "name", Index, eTextCategory.Partner);
        }

        public static class Manager
        {
            public static tb_PartnerItemEx GetItemByIndex(int index)
            {
                return TableData.Instance.GetPartnerItem(index);
            }
        }
    }
}

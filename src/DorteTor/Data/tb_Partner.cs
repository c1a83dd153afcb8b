/*
 * Partner row. Its name comes from the Partner text category under the key PartnerName_ followed
 * by Index. Manager fetches one partner by index through TableData.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_Partner : TableRecord
    {
        public string GetName()
        {
            return BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerName_{0}", Index), eTextCategory.Partner);
        }

        public static class Manager
        {
            public static tb_Partner GetItemByIndex(int index)
            {
                return TableData.Instance.GetPartner(index);
            }
        }
    }
}

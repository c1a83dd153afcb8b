using System.Linq;

namespace DorteTor.Data
{
    /// <summary>
    /// The partner level at which each kind of partner information opens.
    /// </summary>
    public class tb_PartnerInfo : TableRecord
    {
        public int PartnerIndex;
        public int InfoType;
        public int PartnerLvCond;

        public static class Manager
        {
            public static tb_PartnerInfo GetPartnerInfoTypeData(int partnerIndex, int infoType)
            {
                return TableData.Instance.Table<tb_PartnerInfo>().Values
                    .FirstOrDefault(x => x.PartnerIndex == partnerIndex && x.InfoType == infoType);
            }
        }
    }
}

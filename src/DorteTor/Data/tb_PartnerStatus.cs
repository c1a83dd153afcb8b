/*
 * Looks up a partner's status rows by partner and level. GetItem returns the extended row for one
 * level, or null if there is none; GetMaxLevel returns the highest level listed.
 */
using System.Linq;

namespace DorteTor.Data
{
    /// <summary>
    /// A partner's experience and fishing effects at one level.
    /// </summary>
    public class tb_PartnerStatus : TableRecord
    {
        public int PartnerIndex;
        public int Level;

        public static class Manager
        {
            public static tb_PartnerStatusEx GetItem(int partnerIndex, int level)
            {
                return TableData.Instance.Table<tb_PartnerStatusEx>().Values
                    .FirstOrDefault(x => x.PartnerIndex == partnerIndex && x.Level == level);
            }

            public static int GetMaxLevel(int partnerIndex)
            {
                // DefaultIfEmpty(0) makes a partner with no rows return 0; without it, Max would
                // throw on the empty sequence.
                return TableData.Instance.Table<tb_PartnerStatusEx>().Values
                    .Where(x => x.PartnerIndex == partnerIndex).Select(x => x.Level).DefaultIfEmpty(0).Max();
            }
        }
    }
}

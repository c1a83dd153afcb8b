using System.Linq;

namespace DorteTor.Data
{
    /// <summary>
    /// A level of a partner cheer.
    /// </summary>
    public class tb_PartnerCheer : TableRecord
    {
        public int PartnerIndex;
        public int CheerId;
        /// <summary>
        /// A BF_Enum.eNpcAniValue name.
        /// </summary>
        public string CheerAnimation;

        public static class Manager
        {
            /// <summary>
            /// The first level of the cheer.
            /// </summary>
            public static tb_PartnerCheerEx GetItem(int cheerId)
            {
                return TableData.Instance.Table<tb_PartnerCheerEx>().Values
                    .Where(x => x.CheerId == cheerId).OrderBy(x => x.CheerLv).FirstOrDefault();
            }
        }
    }
}

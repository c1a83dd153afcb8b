using DorteTor.Data;
using DorteTor.Service.Param;

namespace DorteTor
{
    /// <summary>
    /// A partner item the player holds, with its table record.
    /// </summary>
    public class PartnerItemPair
    {
        public PartnerInven Item;
        public tb_PartnerItemEx Record;
    }
}

using DorteTor.Data;

namespace DorteTor
{
    /// <summary>
    /// A material a partner upgrade needs; PartnerItem is set when it is a partner item.
    /// </summary>
    public class PartnerMaterialDesc
    {
        public int ItemIndex;
        public int ItemType;
        public int NeedAmount;
        public tb_PartnerItemEx PartnerItem;
    }
}

using DorteTor.Data;

namespace DorteTor
{
    /// <summary>
    /// A cheer of the selected partner: its level now (Item, the first level while locked), the
    /// next level (NextItem, null at the top) and the materials of the next level.
    /// </summary>
    public class PartnerCheerDesc
    {
        public int CheerId;
        public int CheerLv;
        public int PartnerIndex;
        public bool Selected;
        public bool Unlocked;
        public tb_PartnerCheerEx Item;
        public tb_PartnerCheerEx NextItem;
        public PartnerMaterialDesc[] Materials;
    }
}

using DorteTor.Data;

namespace DorteTor
{
    /// <summary>
    /// A partner the player has: level, experience, the name given and whether it is the one
    /// fishing with the player.
    /// </summary>
    public class PartnerDesc
    {
        public int PartnerIndex;
        public tb_Partner Item;
        public int Level;
        public int Exp;
        public string NickName;
        public bool NameCheck;
        public bool Selected;
        public bool IsNew;
    }
}

namespace DorteTor
{
    /// <summary>
    /// A partner's active or auto skill: its level now (Item; SkillIndex is that row, 0 while not
    /// learnt), the next level (NextItem, null at the top), its buffs and the materials of the next
    /// level.
    /// </summary>
    public class PartnerCommonSkillDesc
    {
        public int SkillId;
        public int SkillIndex;
        public int Level;
        public bool Unlocked;
        public PartnerSkillDetailDesc Item;
        public PartnerSkillDetailDesc NextItem;
        public PartnerSkillBuffDesc[] Buffs;
        public PartnerMaterialDesc[] Materials;
    }
}

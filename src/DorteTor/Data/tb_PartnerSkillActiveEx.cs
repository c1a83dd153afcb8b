namespace DorteTor.Data
{
    public class tb_PartnerSkillActiveEx : tb_PartnerSkillActive
    {
        public int CostType;
        public int CostAmount;
        /// <summary>
        /// Indexed by BF_Enum.eAbilityType.
        /// </summary>
        public float[] Ability;
        /// <summary>
        /// The materials of the upgrade to this level.
        /// </summary>
        public int[] NeedItemIndex;
        public int[] NeedItemType;
        public int[] NeedItemCount;
        public float Damage;
        public int SkillStatuseffect;
        public int SkillStatuseffect2;
    }
}

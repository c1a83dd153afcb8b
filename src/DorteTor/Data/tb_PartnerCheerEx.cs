namespace DorteTor.Data
{
    public class tb_PartnerCheerEx : tb_PartnerCheer
    {
        public int CheerLv;
        public int CheerCostType;
        public int CheerCostCount;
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
    }
}

namespace DorteTor.Data
{
    public class tb_PartnerStatusEx : tb_PartnerStatus
    {
        /// <summary>
        /// Experience from this level to the next, and summed up to this level.
        /// </summary>
        public int Exp;
        public int TotalExp;
        /// <summary>
        /// Indexed by BF_Enum.eAbilityType.
        /// </summary>
        public float[] Ability;
        public int PartnerFishingEffect1Type;
        public float PartnerFishingEffect1Per;
        public int PartnerFishingEffect2Type;
        public float PartnerFishingEffect2Per;
    }
}

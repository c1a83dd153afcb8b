namespace DorteTor.Data
{
    /// <summary>
    /// A partner's passive skill, learnt at PartnerLevel.
    /// </summary>
    public class tb_PartnerSkillPassiveEx : TableRecord
    {
        public int PartnerIndex;
        public int SkillId;
        public int PartnerLevel;
        /// <summary>
        /// Indexed by BF_Enum.eAbilityType.
        /// </summary>
        public float[] Ability;
    }
}

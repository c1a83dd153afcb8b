namespace DorteTor
{
    /// <summary>
    /// One level of an active or auto skill: what it does, the partner level it needs and what the
    /// upgrade to it costs.
    /// </summary>
    public class PartnerSkillDetailDesc
    {
        public int SkillIndex;
        public int SkillId;
        public int SkillLevel;
        public int PartnerLevel;
        public int CostType;
        public int CostAmount;
        public float[] Abilities;
        public float damage;
        public int Statuseffect1;
        public int Statuseffect2;
        public float skillTimeMin;
        public float skillTimeMax;
    }
}

namespace DorteTor
{
    /// <summary>
    /// All skills of one partner.
    /// </summary>
    public class PartnerSkillDesc
    {
        public int PartnerIndex;
        public PartnerCommonSkillDesc Active;
        public PartnerCommonSkillDesc Auto;
        public PartnerPassiveSkillDesc[] Passive;
    }
}

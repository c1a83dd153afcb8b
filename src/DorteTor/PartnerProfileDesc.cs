namespace DorteTor
{
    /// <summary>
    /// A page of the partner change popup.
    /// </summary>
    public class PartnerProfileDesc
    {
        public int PartnerIndex;
        public int PartnerLevel;
        public string PartnerNickName;
        public bool Selected;
        public PartnerSkillDesc Skill;
    }
}

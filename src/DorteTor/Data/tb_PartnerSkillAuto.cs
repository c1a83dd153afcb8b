/*
 * Manager finds an auto skill level row by its table Index and returns the extended row, which
 * carries the cost, abilities, damage and skill times.
 */
namespace DorteTor.Data
{
    /// <summary>
    /// A level of a partner's auto skill.
    /// </summary>
    public class tb_PartnerSkillAuto : TableRecord
    {
        public int PartnerIndex;
        public int SkillId;
        public int SkillLevel;
        public int PartnerLevel;

        public static class Manager
        {
            public static tb_PartnerSkillAutoEx GetItemByIndex(int index)
            {
                return TableData.Instance.Find<tb_PartnerSkillAutoEx>(index);
            }
        }
    }
}

/*
 * Manager finds an active skill level row by its table Index and returns the extended row, which
 * carries the cost, abilities and damage.
 */
namespace DorteTor.Data
{
    /// <summary>
    /// A level of a partner's active skill.
    /// </summary>
    public class tb_PartnerSkillActive : TableRecord
    {
        public int PartnerIndex;
        public int SkillId;
        public int SkillLevel;
        public int PartnerLevel;

        public static class Manager
        {
            public static tb_PartnerSkillActiveEx GetItemByIndex(int index)
            {
                return TableData.Instance.Find<tb_PartnerSkillActiveEx>(index);
            }
        }
    }
}

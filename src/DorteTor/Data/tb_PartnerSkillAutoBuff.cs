/*
 * Buff tied to an auto skill. Manager returns the first extended buff row whose SkillId matches,
 * or null when none does.
 */
using System.Linq;

namespace DorteTor.Data
{
    public class tb_PartnerSkillAutoBuff : TableRecord
    {
        public int SkillId;

        public static class Manager
        {
            public static tb_PartnerSkillAutoBuffEx GetItemBySkillId(int skillId)
            {
                return TableData.Instance.Table<tb_PartnerSkillAutoBuffEx>().Values.FirstOrDefault(x => x.SkillId == skillId);
            }
        }
    }
}

/*
 * Buff tied to an active skill. Manager returns the first extended buff row whose SkillId matches,
 * or null when none does.
 */
using System.Linq;

namespace DorteTor.Data
{
    public class tb_PartnerSkillActiveBuff : TableRecord
    {
        public int SkillId;

        public static class Manager
        {
            public static tb_PartnerSkillActiveBuffEx GetItemBySkillId(int skillId)
            {
                return TableData.Instance.Table<tb_PartnerSkillActiveBuffEx>().Values.FirstOrDefault(x => x.SkillId == skillId);
            }
        }
    }
}

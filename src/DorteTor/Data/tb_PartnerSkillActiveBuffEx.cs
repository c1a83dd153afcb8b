/*
 * Extended active-skill buff: its parent skill, a condition level, an ability array and a damage
 * increase.
 */
namespace DorteTor.Data
{
    public class tb_PartnerSkillActiveBuffEx : tb_PartnerSkillActiveBuff
    {
        public int ParentSkillId;
        public int ConditionLevel;
        /// <summary>
        /// Indexed by BF_Enum.eAbilityType.
        /// </summary>
        public float[] Ability;
        public float DamageIncPer;
    }
}

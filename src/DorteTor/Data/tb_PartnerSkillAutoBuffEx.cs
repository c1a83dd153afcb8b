/*
 * Extended auto-skill buff: its parent skill, a condition level, an ability array, a damage
 * increase, and the MinTimeDe and MaxTimeDe values.
 */
namespace DorteTor.Data
{
    public class tb_PartnerSkillAutoBuffEx : tb_PartnerSkillAutoBuff
    {
        public int ParentSkillId;
        public int ConditionLevel;
        /// <summary>
        /// Indexed by BF_Enum.eAbilityType.
        /// </summary>
        public float[] Ability;
        public float DamageIncPer;
        public float MinTimeDe;
        public float MaxTimeDe;
    }
}

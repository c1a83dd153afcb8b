namespace DorteTor
{
    /// <summary>
    /// A buff of a skill, opened once the skill reaches ConditionLevel and the player unlocks it.
    /// </summary>
    public class PartnerSkillBuffDesc
    {
        public int SkillId;
        public int ConditionLevel;
        public bool Unlocked;
        public float[] Abilities;
    }
}

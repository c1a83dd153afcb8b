/*
 * Buff kinds: Partner_Skill_Active is 0 and Partner_Skill_Auto is 1.
 */
namespace BaseFrame
{
	public enum eFishStatusBuffType
	{
		Partner_Skill_Active,
		Partner_Skill_Auto
	}
}

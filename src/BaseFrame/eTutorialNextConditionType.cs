/*
 * Numbering starts at 1, so a table value of 0 matches no member; TutorialManager compares
 * NextStepConditionType against these, InGame_Fail being 13.
 */
namespace BaseFrame
{
	// Condition ids of the tutorial table.
	public enum eTutorialNextConditionType
	{
		InGame_Ready = 1,
		InGame_CompleteCasting,
		InGame_CompleteBiting,
		InGame_Tension_Combo,
		InGame_Up_DamagePin,
		InGame_Up_5thDamagePin,
		InGame_Down_1stDamagePin,
		InGame_TensionLimit,
		InGame_FF_Event,
		InGame_FF_Failure,
		InGame_Predator_Radar,
		InGame_Success,
		InGame_Fail
	}
}

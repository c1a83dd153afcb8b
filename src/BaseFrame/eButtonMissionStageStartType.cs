/*
 * Start 0, Later 1 and Reward 2 for the mission stage button.
 */
namespace BaseFrame
{
	public enum eButtonMissionStageStartType
	{
		Start,
		Later,
		Reward
	}
}

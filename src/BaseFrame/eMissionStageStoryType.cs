/*
 * StartMissionStageStory is 0 and FinishMissionStageStory is 1, in declared order.
 */
namespace BaseFrame
{
	public enum eMissionStageStoryType
	{
		StartMissionStageStory,
		FinishMissionStageStory
	}
}

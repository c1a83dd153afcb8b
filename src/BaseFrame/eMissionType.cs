/*
 * Story 0, Daily 1, Normal 2, Sudden 3; AchieveMissionObj checks rewards for Normal.
 */
namespace BaseFrame
{
	public enum eMissionType
	{
		Story,
		Daily,
		Normal,
		Sudden
	}
}

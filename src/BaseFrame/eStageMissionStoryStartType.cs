/*
 * Two start kinds: Wait is 0 and Reward is 1.
 */
namespace BaseFrame
{
	public enum eStageMissionStoryStartType
	{
		Wait,
		Reward
	}
}

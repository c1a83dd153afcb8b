/*
 * Mission states: Progress 0, Complete 1, Reward 2, DontKnow 3.
 */
namespace BaseFrame
{
	public enum eMissionStatus
	{
		Progress,
		Complete,
		Reward,
		DontKnow
	}
}

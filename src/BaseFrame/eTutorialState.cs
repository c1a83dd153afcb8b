/*
 * SelectMission is set to 1 explicitly; 0 has no name here.
 */
namespace BaseFrame
{
	public enum eTutorialState
	{
		SelectMission = 1
	}
}

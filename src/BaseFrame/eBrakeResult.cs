/*
 * Brake results in declared order: Miss 0, Good 1, Perfect 2.
 */
namespace BaseFrame
{
	public enum eBrakeResult
	{
		Miss,
		Good,
		Perfect
	}
}

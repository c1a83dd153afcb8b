/*
 * Landing fish handling choices: Sell 0, Contain 1, Gift 2.
 */
namespace DorteTor
{
	public enum eLandingFishHandleType
	{
		Sell,
		Contain,
		Gift
	}
}

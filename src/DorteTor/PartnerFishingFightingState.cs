/*
 * Steps one partner catch moves through, from casting to its result.
 */
namespace DorteTor
{
	public enum PartnerFishingFightingState
	{
		Null,
		Casting,
		Fighting,
		Result
	}
}

/*
 * Fish event conditions: None 0, then Distance, FishHp, TensionValue.
 */
namespace DorteTor
{
	public enum eFishEventConditionType
	{
		None,
		Distance,
		FishHp,
		TensionValue
	}
}

/*
 * Two fish tank sell modes: AllFish 0 and AllMaxFish 1.
 */
namespace DorteTor
{
	public enum eFishTankSellType
	{
		AllFish,
		AllMaxFish
	}
}

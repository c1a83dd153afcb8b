/*
 * Fish tank slot kinds: NORMAL 0, Empty 1, AddSlot 2.
 */
namespace DorteTor
{
	public enum eFishTankSlotType
	{
		NORMAL,
		Empty,
		AddSlot
	}
}

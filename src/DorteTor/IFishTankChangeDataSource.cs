/*
 * Looks up fish tanks by index and adds slots to, changes to and buys tanks.
 */
using BaseFrame;

namespace DorteTor
{
	public interface IFishTankChangeDataSource
	{
		FishTankInfo GetNowFishTankInfo();
		FishTankInfo GetFishTankInfo(int index);
		void AddSlot(int fishTankIndex);
		void ChangeFishTank(int fishTankIndex);
		void BuyFishTank(int fishTankIndex);
	}
}

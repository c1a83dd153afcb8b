using System;

namespace DorteTor
{
    /// <summary>
    /// A fish kept in an aquarium. Its sale price grows from coin at getTime to maxGrowthCoin at
    /// maxGrowthTime. The list view also uses it for empty and add-slot cells.
    /// </summary>
    public class HaveFishInfo
    {
        public int id;
        public int fishIndex;
        public float size;
        public int fishTankIndex;
        public eFishTankSlotType fishTankSlotType = eFishTankSlotType.NORMAL;
        public bool isLock;
        public bool isSelectedFishTankSlot;
        public int coin;
        public int maxGrowthCoin;
        public DateTime getTime;
        public DateTime maxGrowthTime;

        public HaveFishInfo(int _fishIndex, float _size, int _fishTankIndex)
        {
            fishIndex = _fishIndex;
            size = _size;
            fishTankIndex = _fishTankIndex;
        }
    }
}

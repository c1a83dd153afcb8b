using DorteTor.ga.pattern;

namespace DorteTor
{
    /// <summary>
    /// One possible reward of a supply box, from its tb_ItemDrop row.
    /// </summary>
    public class SupplyBoxPreviewItemDesc
    {
        public int RewardType;
        public int ItemIndex;
        public int ItemType;
        public int MinAmount;
        public int MaxAmount;
        public int rateGroupType;
        public int dropRate;
        public eSupplyBoxRateType RateType;
    }
}

using System.Collections.Generic;

namespace DorteTor.Data
{
    /// <summary>
    /// A reward of a drop group (a supply box's item index, a fish bowl's drop type); rate group 0
    /// is always given.
    /// </summary>
    public class tb_ItemDrop : TableRecord
    {
        public int RewardGroupType;
        public int RateGroupType;
        public int DropItemIndex;
        public int DropRateAdd;
        public int MinCount;
        public int MaxCount;

        public static IEnumerable<tb_ItemDrop> Objects => TableData.Instance.Table<tb_ItemDrop>().Values;
    }
}

/*
 * A fish tank row: its purchase item and cost, default slots, the costs of extra slots and a buff,
 * with its localised name and lookups over the table.
 */
using System.Collections.Generic;
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_FishTank : TableRecord
    {
        public int BuyItemIndex;
        public int BuyCost;
        public int DefaultSlotCount;
        /// <summary>
        /// By slot extension count.
        /// </summary>
        public int[] BuySlotItemIndex;
        public int[] BuySlotCost;
        public eFishtankBuffType FishtankBuffType;
        public int FishtankBuffValue;

        public string GetName()
        {
            return TableExtension.Text("tb_FishTank", "name", Index, eTextCategory.FishTank);
        }

        /// <summary>
        /// Enumerates the loaded table's rows; it is empty before loading.
        /// </summary>
        public static IEnumerable<tb_FishTank> Objects => TableData.Instance.Table<tb_FishTank>().Values;

        public static class Manager
        {
            public static tb_FishTank GetItemByIndex(int index)
            {
                return TableData.Instance.GetFishTank(index);
            }
        }
    }
}

/*
 * Stage row: a tier match, a hook cost, a final fin group and a FishIndex array. Its name comes
 * from the InGame text category by Index. Objects returns every row, and Manager.GetItemByIndex
 * returns one.
 */
using System.Collections.Generic;
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_Stage : TableRecord
    {
        public int TierMatch;
        public int CostHook;
        public int FinalFinGroupMatch;
        public int[] FishIndex;

        public string GetName()
        {
            return TableExtension.Text("tb_Stage", "name", Index, eTextCategory.InGame);
        }

        public static IEnumerable<tb_Stage> Objects => TableData.Instance.Table<tb_Stage>().Values;

        public static class Manager
        {
            public static tb_Stage GetItemByIndex(int index)
            {
                return TableData.Instance.Find<tb_Stage>(index);
            }
        }
    }
}

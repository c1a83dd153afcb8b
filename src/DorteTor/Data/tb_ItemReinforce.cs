/*
 * Reinforcement steps of items, grouped by ReinforceType and ordered by ReinforceLv. Manager
 * returns the steps of one type, built from the tb_ItemReinforceEx rows that TableData holds.
 */
using System.Linq;

namespace DorteTor.Data
{
    public class tb_ItemReinforce : TableRecord
    {
        public int ReinforceType;
        public int ReinforceLv;

        public static class Manager
        {
            /// <summary>
            /// The steps of one reinforce type, by level.
            /// </summary>
            public static tb_ItemReinforceEx[] GetItemReinforceList(int reinforceType)
            {
                // An unknown reinforce type gives an empty array, not null.
                return TableData.Instance.GetItemReinforceRaw().Values
                    .Where(x => x.ReinforceType == reinforceType).OrderBy(x => x.ReinforceLv).ToArray();
            }
        }
    }
}

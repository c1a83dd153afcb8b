/*
 * Stage mission row: a target count, rewards, an info image, and title, name and info texts read
 * by Index from the Mission category. Objects lists every row for callers that scan the table.
 */
using System.Collections.Generic;
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_MissionStage : TableRecord
    {
        public int StageIndex;
        public int TargetCount;
        public int[] RewardIndex;
        public int[] RewardCount;
        public int InfoImageId;

        public string GetTitle()
        {
            return TableExtension.Text("tb_MissionStage", "title", Index, eTextCategory.Mission);
        }

        public string GetName()
        {
            return TableExtension.Text("tb_MissionStage", "name", Index, eTextCategory.Mission);
        }

        public string GetInfo()
        {
            return TableExtension.Text("tb_MissionStage", "info", Index, eTextCategory.Mission);
        }

        /// <summary>
        /// Values of the loaded table, enumerated on each access.
        /// </summary>
        public static IEnumerable<tb_MissionStage> Objects => TableData.Instance.Table<tb_MissionStage>().Values;
    }
}

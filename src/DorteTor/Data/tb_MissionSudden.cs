/*
 * Sudden mission row tied to a stage, with a target count, reward arrays and an info image. Its
 * title, name and info come from the Mission text category, keyed by Index.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_MissionSudden : TableRecord
    {
        public int StageIndex;
        public int TargetCount;
        public int[] RewardIndex;
        public int[] RewardCount;
        public int InfoImageId;

        public string GetTitle()
        {
            return TableExtension.Text("tb_MissionSudden", "title", Index, eTextCategory.Mission);
        }

        public string GetName()
        {
            return TableExtension.Text("tb_MissionSudden", "name", Index, eTextCategory.Mission);
        }

        /// <summary>
        /// The info text uses the same key pattern as the title and the name, with the field
        /// "info".
        /// </summary>
        public string GetInfo()
        {
            return TableExtension.Text("tb_MissionSudden", "info", Index, eTextCategory.Mission);
        }
    }
}

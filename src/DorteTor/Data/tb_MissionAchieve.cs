/*
 * Achievement mission row with a target count and rewards as arrays of index and count. Its title
 * and name are looked up by Index in the Mission text category.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_MissionAchieve : TableRecord
    {
        /// <summary>
        /// The achievement chain (tab) the mission belongs to.
        /// </summary>
        public int RepeatInfo;
        public int TargetCount;
        public int[] RewardIndex;
        public int[] RewardCount;

        /// <summary>
        /// Each text is keyed by the table name, the field name and this row's Index.
        /// </summary>
        public string GetTitle()
        {
            return TableExtension.Text("tb_MissionAchieve", "title", Index, eTextCategory.Mission);
        }

        public string GetName()
        {
            return TableExtension.Text("tb_MissionAchieve", "name", Index, eTextCategory.Mission);
        }
    }
}

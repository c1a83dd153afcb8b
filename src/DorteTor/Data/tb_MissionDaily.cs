/*
 * Daily mission row in a group, with a target count and reward arrays. Its title and name are read
 * by Index from the Mission text category.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_MissionDaily : TableRecord
    {
        public int GroupId;
        public int TargetCount;
        public int[] RewardIndex;
        public int[] RewardCount;

        public string GetTitle()
        {
            return TableExtension.Text("tb_MissionDaily", "title", Index, eTextCategory.Mission);
        }

        public string GetName()
        {
            return TableExtension.Text("tb_MissionDaily", "name", Index, eTextCategory.Mission);
        }
    }
}

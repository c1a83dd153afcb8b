/*
 * A daily mission group row, holding its GroupId beside its Index.
 */
namespace DorteTor.Data
{
    public class tb_DailyMission_Group : TableRecord
    {
        public int GroupId;
    }
}

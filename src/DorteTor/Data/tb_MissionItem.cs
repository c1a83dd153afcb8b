/*
 * Mission item row, tied to its mission group by MissionGroupIndex.
 */
namespace DorteTor.Data
{
    public class tb_MissionItem : TableRecord
    {
        public int MissionGroupIndex;
    }
}

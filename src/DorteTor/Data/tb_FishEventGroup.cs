/*
 * Arrays of event indexes, rates, and min and max times for one event group.
 */
namespace DorteTor.Data
{
    public class tb_FishEventGroup : TableRecord
    {
        public int[] FishEventIndex;
        public int[] FishEventRate;
        public int[] MinTime;
        public int[] MaxTime;
    }
}

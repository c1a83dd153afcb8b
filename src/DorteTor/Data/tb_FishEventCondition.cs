/*
 * A fish event condition row: condition type and value range, event index and rate, and a time
 * range.
 */
namespace DorteTor.Data
{
    public class tb_FishEventCondition : TableRecord
    {
        public int CondType;
        public float MinValue;
        public float MaxValue;
        public int FishEventIndex;
        public float FishEventRate;
        public int MinTime;
        public int MaxTime;
    }
}

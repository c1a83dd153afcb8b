/*
 * An event group condition row: a condition type, a value range and an array of added rates.
 */
namespace DorteTor.Data
{
    public class tb_FishEventGroupCondition : TableRecord
    {
        public int CondType;
        public float MinValue;
        public float MaxValue;
        public int[] AddRate;
    }
}

/*
 * A fish event row: an event type, plus fish ability types and their values.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_FishEventListEx : TableRecord
    {
        public int EventType;
        public BF_Enum.eFishAbilityType[] AbilityType_Normalized;
        public float[] AbilityValue_Normalized;
    }
}

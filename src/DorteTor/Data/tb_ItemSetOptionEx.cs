namespace DorteTor.Data
{
    /// <summary>
    /// Keyed by item set type.
    /// </summary>
    public class tb_ItemSetOptionEx : TableRecord
    {
        public int[] OptionAbilityType_Normalized;
        public float[] OptionAbilityValue_Normalized;
    }
}

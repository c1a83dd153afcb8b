namespace DorteTor.Data
{
    /// <summary>
    /// Keyed by combo count.
    /// </summary>
    public class tb_FinalPinCombo : TableRecord
    {
        public float FinalPinDamageInc;
        public float FinalPinResetTime;
    }
}

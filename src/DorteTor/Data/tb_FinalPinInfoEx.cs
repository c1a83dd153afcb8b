namespace DorteTor.Data
{
    /// <summary>
    /// One result range of a stage's final pin group (Result is a BF_Enum.eFinalPinResult).
    /// </summary>
    public class tb_FinalPinInfoEx : TableRecord
    {
        public int GroupIndex;
        public float MinRange;
        public int Result;
        public float TensionDecRate;
        public float CoolTime;
        public float PinDamageMultiple;
    }
}

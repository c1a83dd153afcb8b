namespace DorteTor.Data
{
    /// <summary>
    /// A damage line on the tension bar at a combo count; PositionRate in percent.
    /// </summary>
    public class tb_TensionDamage : TableRecord
    {
        public int ComboCount;
        public int LineIndex;
        public float PositionRate;
        public float LinePositionX;
        public float LinePositionY;
        public float LineRotationZ;
    }
}

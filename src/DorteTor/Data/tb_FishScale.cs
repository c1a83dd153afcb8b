namespace DorteTor.Data
{
    /// <summary>
    /// The model scale and water splash of fish from MinLength (cm) up to the next row.
    /// </summary>
    public class tb_FishScale : TableRecord
    {
        public float MinLength;
        public float Scale;
        public float FightingScale;
        public int WaterParticleIndex;
    }
}

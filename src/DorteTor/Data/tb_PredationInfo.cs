namespace DorteTor.Data
{
    /// <summary>
    /// The predator radar of a stage, by BF_Enum.eRadarType.
    /// </summary>
    public class tb_PredationInfo : TableRecord
    {
        public int StageIndex;
        public int RadarType;
        public int CostIndex;
        public int CostCount;
        public int TicketIndex;
        public int TicketCount;
        public float HpCondition;
        public int MaxRate;
    }
}

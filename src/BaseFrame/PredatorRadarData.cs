namespace BaseFrame
{
    /// <summary>
    /// A stage's predator radar choice: whether it is on, which of the two radars, how each is paid
    /// for and how many fishings failed with each.
    /// </summary>
    public class PredatorRadarData
    {
        public const int RADAR_COUNT = 2;

        public bool active;
        public int stageIndex;
        public BF_Enum.eRadarType radarType;
        public BF_Enum.eRadarCostType selectRadarCostType;
        public BF_Enum.eRadarCostType[] radarCostType = new BF_Enum.eRadarCostType[RADAR_COUNT];
        public int[] failCount = new int[RADAR_COUNT];
    }
}

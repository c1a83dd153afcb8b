namespace DorteTor.Data
{
    /// <summary>
    /// Keyed by tutorial chapter: what finishing it gives.
    /// </summary>
    public class tb_TutorialReward : TableRecord
    {
        public string EventName;
        public int[] RewardIndex;
        public int[] RewardCount;
    }
}

namespace DorteTor.Data
{
    /// <summary>
    /// Reward cuts (percent) when the player's level is MinLevel..MaxLevel above the stage's.
    /// </summary>
    public class tb_StagePenality : TableRecord
    {
        public int MinLevel;
        public int MaxLevel;
        public int CoinDec;
        public int XpDec;
        public int RankpointDec;
        public int FightingAffectionDec;
        public int FishPresentAffectionDec;
        public int FishbowlPointDec;
    }
}

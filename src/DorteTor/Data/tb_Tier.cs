/*
 * Tier row with unlock level, ban, cost and stage penalty level. Manager gets a tier by index
 * through TableData.GetTier.
 */
namespace DorteTor.Data
{
    public class tb_Tier : TableRecord
    {
        public int UnlockLv;
        public int UnlockBan;
        public int UnlockCostIndex;
        public int UnlockCostCount;
        public int StagePenaltyLevel;

        public static class Manager
        {
            public static tb_Tier GetItemByIndex(int index)
            {
                return TableData.Instance.GetTier(index);
            }
        }
    }
}

namespace DorteTor.Data
{
    /// <summary>
    /// A partner's fishbowl; its rewards are the tb_ItemDrop rows of DropTypeMatch.
    /// </summary>
    public class tb_PartnerFishBowl : TableRecord
    {
        public int DropTypeMatch;
    }
}

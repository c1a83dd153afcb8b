namespace DorteTor.Data
{
    /// <summary>
    /// A tab of a shop category (tb_ProductList.TapIndex); a tab matching the player's tier opens
    /// first, and EventId names its sale event, if any.
    /// </summary>
    public class tb_ShopTap : TableRecord
    {
        public int TapTierMatch;
        public string EventId;
    }
}

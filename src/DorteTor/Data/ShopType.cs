namespace DorteTor.Data
{
    /// <summary>
    /// The shop's main tabs; the tab mark is placed by the value counted from Item.
    /// </summary>
    public enum ShopType
    {
        None = 0,
        Item = 5,
        Currency = 6,
        PartnerItem = 7,
        Package = 8
    }
}

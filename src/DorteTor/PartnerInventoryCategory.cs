namespace DorteTor
{
    /// <summary>
    /// The tabs of the partner bag.
    /// </summary>
    public enum PartnerInventoryCategory
    {
        Clothes,
        Gift,
        Etc
    }
}

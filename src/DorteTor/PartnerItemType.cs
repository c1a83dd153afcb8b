namespace DorteTor
{
    /// <summary>
    /// tb_PartnerItem.ItemType of the partner's wearables.
    /// </summary>
    public enum PartnerItemType
    {
        Clothes = 31,
        AccHead = 32,
        AccFace = 33,
        AccUpperBody = 34,
        AccArm = 35,
        Hair = 41
    }
}

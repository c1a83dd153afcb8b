namespace DorteTor
{
    /// <summary>
    /// What the held item picker is choosing for.
    /// </summary>
    public enum PopupHaveItemSelectListUiType
    {
        itemTrade,
        itemReinforce
    }
}

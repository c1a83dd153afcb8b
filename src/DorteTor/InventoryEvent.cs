namespace DorteTor
{
    /// <summary>
    /// Why items reach InventoryViewModel.UpdateItems: a plain sync, or items the player just got
    /// (those are marked new).
    /// </summary>
    public enum InventoryEvent
    {
        Sync,
        Get
    }
}

namespace DorteTor
{
    /// <summary>
    /// A reward of the box just opened; IsConfirmation turns true once its card is turned over.
    /// </summary>
    public class SupplyBoxRewardedItemDesc
    {
        public int ItemIndex;
        public int ItemType;
        public int Count;
        public bool IsConfirmation;
    }
}

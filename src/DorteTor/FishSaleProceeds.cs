namespace DorteTor
{
    /// <summary>
    /// What selling fish brings: an amount of one currency item.
    /// </summary>
    public class FishSaleProceeds
    {
        public int CurrencyIndex;
        public int CurrencyAmount;
    }
}

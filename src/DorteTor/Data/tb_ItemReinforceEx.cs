namespace DorteTor.Data
{
    public class tb_ItemReinforceEx : tb_ItemReinforce
    {
        /// <summary>
        /// The item's table ability rises by this fraction at this step.
        /// </summary>
        public float AbilityIncRate;
        public int CostCoin;
        public int CostCoral;
        public int CostPearl;
        public int CostItemType;
        public int CostItemIndex;
        public int CostItemCount;
        public int[] CouponIndex;
        public int[] CouponEffect;
        /// <summary>
        /// Success rate in thousandths of a percent (75000 = 75%).
        /// </summary>
        public int ReinforceRateTextkey;
    }
}

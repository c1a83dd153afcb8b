/*
 * Shop product row: what it gives (type, index, count and bonus), its cost, its sale and buy-limit
 * settings, a partner limit, a tier match and the store's product id. Objects lists every row, and
 * Manager finds one by Index through TableData.Find.
 */
using System.Collections.Generic;

namespace DorteTor.Data
{
    public class tb_ProductList : TableRecord
    {
        public int TapIndex;
        public int ItemType;
        public int ItemIndex;
        public int ItemCount;
        public int ItemBonus;
        public int CostType;
        public int CostTypeCount;
        public int CostIndex;
        public int CostCount;
        public int SaleType;
        public int SaleCostCount;
        public int BuyType;
        public int BuyLimitCount;
        public int PartnerLimit;
        public int TierMatch;
        public int ProductTack;
        /// <summary>
        /// The store's product id, "0" when it is not sold for money.
        /// </summary>
        public string InappId;

        /// <summary>
        /// Every loaded product, for callers that filter by tab or tier.
        /// </summary>
        public static IEnumerable<tb_ProductList> Objects => TableData.Instance.Table<tb_ProductList>().Values;

        public static class Manager
        {
            public static tb_ProductList GetItemByIndex(int index)
            {
                // Returns whatever TableData.Find gives for an index that is not in the table.
                return TableData.Instance.Find<tb_ProductList>(index);
            }
        }
    }
}

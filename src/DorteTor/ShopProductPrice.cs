/*
 * Draws the price of a shop entry into serialized price groups and records whether the player can
 * afford it. The product overload decides how many cost groups apply and, when exactly one does,
 * passes on the cost, sale cost and product index. The public int overload stores the result in
 * IsBuyable. The private overload fills the first group: cash shows the store-localized price,
 * while any other currency shows an icon and a number coloured by the player's balance, with the
 * list price shown beside a sale price.
 */
namespace DorteTor
{
    using System;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using BaseFrame;
    using System.Collections.Generic;
    using System.Linq;

    public class ShopProductPrice : MonoBehaviour
    {
        /// <summary>
        /// One cost slot. prevSaleAmount may be left unassigned, and every use of it is
        /// null-checked.
        /// </summary>
        [Serializable]
        public class PriceGroup
        {
            public AtlasImage Icon;
            public Text Amount;
            public Text prevSaleAmount;
            public GameObject Object;
        }

        [SerializeField]
        List<PriceGroup> _priceList;

        /// <summary>
        /// True when the player holds enough of the cost currency, and always true for cash
        /// products. It changes only when a price is actually drawn.
        /// </summary>
        public bool IsBuyable { get; private set; }

        public void SetPrice(Data.tb_ProductList product)
        {
            int finalCount = 0;

            // One cost type always uses one group. With CostType 2 the count is capped by the
            // groups available; for example, CostTypeCount 3 with a single group gives 1. A price
            // is drawn only when the count ends at 1.
            if (product.CostTypeCount == 1)
            {
                finalCount = 1;
            }
            else
            {
                if (product.CostType == 2)
                {
                    finalCount = Mathf.Min(_priceList.Count, product.CostTypeCount);
                }
            }

            if (finalCount == 1)
            {
                // A nonzero SaleType enables the sale cost. Otherwise 0 is passed, which the
                // private overload treats as no sale.
                bool isSale = product.SaleType == 0 ? false : true;
                int saleCount = isSale ? product.SaleCostCount : 0;
                SetPrice(product.CostIndex, product.CostCount, saleCount , product.Index);
            }
            else
            {

            }
        }

        public void SetPrice(int costIndex, int costAmount, int saleAmount ,int productIndex)
        {
            // Always draws into the first group. costIndex is cast to the consume item enum.
            IsBuyable = SetPrice(0 , (BF_Enum.eConsumeItem)costIndex, costAmount , saleAmount, productIndex);
        }

        /// <summary>
        /// Returns true when the entry is affordable. The local Buyable is set when the owned
        /// amount is below the price in force, so it is inverted on return. The cash branch leaves
        /// it false.
        /// </summary>
        bool SetPrice(int index, BF_Enum.eConsumeItem consume, int price, int salePrice, int productIndex)
        {
            PriceGroup price_group = _priceList[index];
            var Buyable = false;
            var inappConstPrice = "";

            // Cash prices are looked up in the store product list by the product row's in-app id,
            // so productIndex must name a product row. The currency icon is hidden and the text
            // stays white.
            if (consume == BF_Enum.eConsumeItem.Cash)
            {
                price_group.Amount.color = Color.white;
                price_group.Icon.gameObject.SetActive(false);
                var inappId = Data.tb_ProductList.Manager.GetItemByIndex(productIndex).InappId;
                inappConstPrice = BaseFrame.MonoBehaviourSingleton<BaseFrame.PlatformService>.Instance.Iap.Products
                    .Where(x => x.Id == inappId)
                    .SingleOrDefault()
                    ?.LocalizedPrice ?? "";
            }

            else
            {
                var own_amount = GameIoc.PlayerViewModel.GetConsumeItemCount(consume);
                // A sale price replaces the list price for the check. For example, with price 500,
                // sale 300 and 400 owned, the entry is affordable and stays white; with no sale it
                // would be red.
                if(salePrice == 0)
                {
                Buyable = own_amount < price;
                }
                else
                {
                Buyable = own_amount < salePrice;
                }

                price_group.Amount.color = Buyable ? Color.red : Color.white;
                price_group.Icon.gameObject.SetActive(true);
                price_group.Icon.spriteName = ResourceHelper.ItemSpriteName((int)consume);
            }

            price_group.Amount.gameObject.SetActive(true);

            // Without a sale, the localized store price is shown instead of the number when one
            // was found. With a sale, the sale number is shown and the list price moves to
            // prevSaleAmount.
            if(salePrice == 0)
            {
                if (inappConstPrice == "")
                {
                    price_group.Amount.text = price.ToString();
                }
                else
                {
                    price_group.Amount.text = inappConstPrice;
                }
                if (price_group.prevSaleAmount != null)
                {
                    price_group.prevSaleAmount.gameObject.SetActive(false);
                }
            }
            else
            {
                if (price_group.prevSaleAmount != null)
                {
                    price_group.prevSaleAmount.gameObject.SetActive(true);
                    price_group.prevSaleAmount.text = price.ToString();
                }
                price_group.Amount.text = salePrice.ToString();
            }
            return !Buyable;

        }

    }
}

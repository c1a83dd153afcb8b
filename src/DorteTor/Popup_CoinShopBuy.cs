/*
 * Confirmation popup for buying one coin-shop product. Show reads the product record from the
 * "product" parameter and fills in its name, icon and price. It enables Ok only when the price
 * widget says the product is buyable. Ok asks ShopViewModel to buy the product; on success it runs
 * the optional "did_ok" callback and pops the popup.
 */
using System;
using BaseFrame;
using DorteTor.Data;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class Popup_CoinShopBuy : PopupViewController
    {
        [SerializeField]
        private ShopProductPrice _productPrice;
        [SerializeField]
        private AtlasImage iconItem;

        private tb_ProductList _productRecord;
        private Action m_didOk;

        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            
            _productRecord = parameters.GetValue<tb_ProductList>("product");
            // Defaults to null, so callers may omit the callback.
            m_didOk = parameters.GetValueOrDefault<Action>("did_ok" , null);
            // Shows the count followed by the localized name found under a key built from
            // ItemIndex. For example, count 100 with index 5 reads "100 " plus the text for
            // "Common_ConsumeItemName_5".
            Labels["Text_ItemName"].text =
                $"{_productRecord.ItemCount} {BF_Singleton<BF_Localization>.Instance.GetText("Common_ConsumeItemName_" + _productRecord.ItemIndex, eTextCategory.Common)}";
            iconItem.spriteName = ResourceHelper.ItemSpriteName(_productRecord.ItemIndex);
            Labels["Text_Explain"].text = "설명";
            _productPrice.SetPrice(_productRecord);
            // SetPrice must run first, because IsBuyable is read from the price widget it just
            // filled.
            Buttons["Button_Ok"].interactable = _productPrice.IsBuyable;
        }

        public void OnBtnCancel()
        {
            FlowNavigationHelper.Pop(this);
        }

        public void OnBtnOk()
        {
            var vm = GameIoc.ViewModel.GetInstance<ShopViewModel>();
            // Only the success callback is supplied, so the popup stays open unless the purchase
            // reports success.
            vm.PurchaseCurrencyShop(_productRecord, () =>
            {
                m_didOk.CallSafe();
                
                FlowNavigationHelper.Pop(this);
            }, null);
        }
    }
}

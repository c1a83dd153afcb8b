/*
 * Fills one partner entry in the shop list in one of two modes, and opens an item info popup when
 * its info button is pressed. The product Setup stores the product and partner records. The grade
 * Setup clears the product record, looks up the grade shop row by index and builds a GradeShopDesc
 * holding the cost and the purchase key. The click handler tells the two modes apart by whether
 * the product record is null, so each Setup must leave that field as shown.
 */
namespace DorteTor
{
    using System;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using BaseFrame;
    using DorteTor.Data;
    using DorteTor.Service;
    using DorteTor.Service.Param;
    using Newtonsoft.Json;
    using Jackpot;
    using Jackpot.Pirates;

    public class PartnerShopListUnit : BaseShopListUnit
    {
        [SerializeField]
        private AtlasImage          icon;
        [SerializeField]
        private RawImage            iconBg;
        [SerializeField]
        private RawImage            iconFrame;
        [SerializeField]
        private Text                textName;
        [SerializeField]
        private Text                textAddExp;
        [SerializeField]
        private ShopProductPrice    _shopProductPrice;
        [SerializeField]
        private Button _infoButton;

        tb_ProductList   _shopRecord;
        tb_PartnerItemEx _partnerItemRecord;

        /// <summary>
        /// Set only by the grade Setup. Together with a null _shopRecord, it selects the grade shop
        /// popup mode.
        /// </summary>
        UserGradeItem _userGradeItem;
        /// <summary>
        /// Built in the grade Setup and passed to the popup in place of a product row.
        /// </summary>
        GradeShopViewModel.GradeShopDesc _gradeShopDesc;

        private void Awake()
        {
            _infoButton.onClick.AddListener(OnBtnSelect);
        }

        public void Setup(tb_ProductList shopRecord, tb_PartnerItemEx partnerItem)
        {
            _shopRecord = shopRecord;
            _partnerItemRecord = partnerItem;
            textName.text       = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("tb_Shop_name_{0}", _shopRecord.Index), eTextCategory.tb_Shop);
            iconBg.texture      = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, _partnerItemRecord.Rarity);
            iconFrame.texture   = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, _partnerItemRecord.Rarity);
            icon.spriteName	    = ResourceHelper.ItemSpriteName((int)_partnerItemRecord.ItemType, _partnerItemRecord.Index);
            // GetExp is shown as a plain number; for example, 250 shows "250".
            textAddExp.text     = string.Format("{0}", _partnerItemRecord.GetExp);
            _shopProductPrice.SetPrice(_shopRecord);
            SetTierLock(_shopRecord.TierMatch);
        }
        public void Setup(UserGradeItem gradeItem)
        {
            tb_GradeShop gsRecord = tb_GradeShop.Manager.GetItemByIndex(gradeItem.grade_shop_idx);
            // Cleared so that an entry which last showed a product now opens the grade shop popup.
            _shopRecord = null;
            _userGradeItem = gradeItem;
            _partnerItemRecord = TableData.Instance.GetPartnerItem(gsRecord.ItemIndex);
            icon.spriteName = ResourceHelper.ItemSpriteName(gsRecord.ItemType, gsRecord.ItemIndex);
            textName.text   = tb_PartnerItem.Manager.GetItemByIndex(gsRecord.ItemIndex).GetName();
            // Grade items pass no sale amount and product index 0, so the price shown is the plain
            // cost count in the cost currency.
            _shopProductPrice.SetPrice(gsRecord.CostIndex, gsRecord.CostCount ,0 , 0);
            SetGrade(gsRecord, gradeItem);
            // The description carries what the purchase needs: the item type, the cost currency
            // and amount, the purchase key from the player's grade item, and the grade shop index.
            _gradeShopDesc = new GradeShopViewModel.GradeShopDesc
            {
                ItemType = gsRecord.ItemType,
                CostIndex = gsRecord.CostIndex,
                CostAmount = gsRecord.CostCount,
                ItemKey = _userGradeItem.gs_purchase_key,
                ItemIndex = _userGradeItem.grade_shop_idx
            };
        }

        void OnBtnSelectFromPartnerItemUnit()
        {
            var info = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
            // Product mode is checked first. Grade mode runs only when no product record is set
            // and a grade item exists.
            if (_shopRecord != null)
            {
                info.Open(_shopRecord,_partnerItemRecord, eCommonItemInfo_ButtonType.Shop, null);
            }
            else
            {
                if(_userGradeItem != null)
                {
                    info.Open(_gradeShopDesc, _partnerItemRecord, eCommonItemInfo_ButtonType.GradeShop, null);
                }
             }
        }

        public void OnBtnSelect()
        {
            OnBtnSelectFromPartnerItemUnit();
        }
    }
}

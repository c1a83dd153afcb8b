/*
 * Fills one package entry in the shop list from a product row and its item row, and opens a supply
 * box preview popup when the info button is pressed. Setup must run before the button is used,
 * because the click handler reads both stored records. Setup draws the icon from the product
 * index, the rarity background, the durability count, the price and the tier lock. It also hides
 * the ability text and both arrows. SetAbility is the path that fills and shows them, comparing
 * the item with equipped gear and converting units.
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

    public class PackageShopListUnit : BaseShopListUnit
    {
        [SerializeField]
        private AtlasImage          icon;
        [SerializeField]
        private RawImage            iconBg;
        [SerializeField]
        private Text                textName;
        [SerializeField]
        private Text                textAbility;
        [SerializeField]
        private ShopProductPrice    _shopProductPrice;

        [SerializeField]
        private Text                textDurability;
        [SerializeField]
        private Image[]             iconAbilityArrow;
        [SerializeField]
        private Button _infoButton;

        /// <summary>
        /// Both records are kept from Setup so that OnBtnSelect can pass them on to the popup.
        /// </summary>
        tb_ProductList  _shopRecord;
        tb_Item         _itemRecord;

        private void Awake()
        {
            // The listener is wired once per instance in Awake. Reusing the entry for another row
            // only swaps the records the handler reads.
            _infoButton.onClick.AddListener(OnBtnSelect);
        }

        public void Setup(tb_ProductList shopRecord, tb_Item itemRecord)
        {
            _shopRecord = shopRecord;
            _itemRecord = itemRecord;
            textName.text               = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("tb_Shop_name_{0}", shopRecord.Index), eTextCategory.tb_Shop);
            // The sprite comes from the product index, not the item. For example, product 12 uses
            // "PackageShop_12".
            icon.spriteName	            = string.Format("PackageShop_{0}", shopRecord.Index);
            iconBg.texture              = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, _itemRecord.Rarity);
            // A durability of 3 shows "x3". Zero or less leaves the label empty.
            textDurability.text         = 0 < itemRecord.Durability ? string.Format("x{0}", itemRecord.Durability) : string.Empty;
            textAbility.gameObject.SetActive(false);
            iconAbilityArrow[0].gameObject.SetActive(false);
            iconAbilityArrow[1].gameObject.SetActive(false);
            // ShopProductPrice draws the price, the sale price and affordability. The tier lock
            // then applies the product's tier rule through the base class.
            _shopProductPrice.SetPrice(_shopRecord);
            SetTierLock(_shopRecord.TierMatch);
        }

        /// <summary>
        /// Builds the main ability line for an item: the localized ability name, its value with a
        /// unit, and an up or down arrow against the equipped item.
        /// </summary>
        private void SetAbility(tb_Item tbItem)
        {
            string abilityName = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemMainSubAbilityName(BF_Enum.eItemAbilityMainSubType.Main, tbItem.ItemType);
            float abilityValue = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemMainSubAbility(BF_Enum.eItemAbilityMainSubType.Main, tbItem.ItemType, tbItem.Index, 0);

            iconAbilityArrow[0].gameObject.SetActive(false);
            iconAbilityArrow[1].gameObject.SetActive(false);

            // 해당 아이템 능력치가 다를 경우는 화살표 표시
            float equipAbilityValue = BF_Singleton<BF_DataManager>.Instance.itemData.GetCompareEquipItemMainSubAbility(BF_Enum.eItemAbilityMainSubType.Main, tbItem);
            // Only the sign matters. A positive difference from the equipped item lights the up
            // arrow, a negative one lights the down arrow, and zero leaves both hidden after the
            // reset above.
            if (0 < equipAbilityValue) {
                iconAbilityArrow[(int)BF_Enum.eIconArrow.Up].gameObject.SetActive(true);
            } else if (equipAbilityValue < 0) {
                iconAbilityArrow[(int)BF_Enum.eIconArrow.Down].gameObject.SetActive(true);
            }

            // 거리크기 단위 변환
            string subUnit = string.Empty;
            // Percentage abilities are stored as fractions, so 0.15 becomes 15 with "%". Rod
            // distances stay as stored and take "m". With the ft setting the value is multiplied
            // by 100, converted to yd, truncated to a whole number and labelled yd. Other item
            // types get no unit.
            if (BF_Singleton<BF_DataManager>.Instance.itemData.CheckPercentMainSubAbility(BF_Enum.eItemAbilityMainSubType.Main, tbItem.ItemType)) {
                abilityValue *= 100;
                subUnit = "%";
            } else if (tbItem.ItemType == (uint)eEquipmentType.Rod) {
                if (BF_Singleton<BF_DataManager>.Instance.distanceUnitType == BF_Enum.eUnitType.m) {
                    subUnit = BF_Enum.eUnitType.m.ToString();
                } else if (BF_Singleton<BF_DataManager>.Instance.distanceUnitType == BF_Enum.eUnitType.ft) {
                    abilityValue	= (int)BF_Util.ConvertUnit(abilityValue * 100, BF_Enum.eUnitType.yd);
                    subUnit		= BF_Enum.eUnitType.yd.ToString();
                }
            }
            // The text is always written, but it is shown only for repairable or capsule items.
            bool currentAbilityFlag = ItemData.IsRepairableItem(tbItem.ItemType, tbItem.Index) || ItemData.IsCapsuleItem(tbItem.ItemType);
            textAbility.gameObject.SetActive(currentAbilityFlag);
            textAbility.text =string.Format("{0} {1}{2}", abilityName, abilityValue, subUnit);
        }

        public void OnBtnSelect()
        {
            // The popup receives the supply preview built from the item index, plus both records,
            // under the keys "list", "item_record" and "shop_record".
            BaseFrame.Parameters param = FlowNavigationHelper.SpawnParam();
            param["list"] = GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>().CreateSupplyPreviewItems(_itemRecord.Index);
            param["item_record"] = _itemRecord;
			param["shop_record"] = _shopRecord;

            FlowNavigationHelper.PushPopup(ePopupUi.Popup_SupplyBoxInfo, param);
        }
    }
}

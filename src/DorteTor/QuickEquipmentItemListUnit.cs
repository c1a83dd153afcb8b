/*
 * Shows one item entry in a quick-equipment list: rarity background and grade, icon, name,
 * reinforce count, tier, and the item's main ability as text. SetData activates the entry, stores
 * the item, looks up its table row and fills the visuals, then SetAbility builds the ability line.
 * The stored item is also what OnBtnSelect passes to the common item-info popup.
 */
using BaseFrame;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class QuickEquipmentItemListUnit : IBaseUi
    {
        [SerializeField] AtlasImage icon;
        [SerializeField] Text textReinforceCount;
        [SerializeField] Text textDurability;
        [SerializeField] Text textName;
        [SerializeField] Text textTier;
        [SerializeField] Text textAbility;
        [SerializeField] RawImage iconBg;
        [SerializeField] RawImage iconGrade;
        [SerializeField] Image iconAbilityArrowUp;

        public void SetActive(bool _isActive) { gameObject.SetActive(_isActive); }

        ItemInfo itemInfo;

        public void SetData(ItemInfo _itemInfo)
        {
            SetActive(true);

            itemInfo = _itemInfo;
            var tbItem = TableData.Instance.GetItem(itemInfo.itemIndex);
            
            iconBg.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, tbItem.Rarity);
            // 아이콘 처리
            icon.spriteName = ResourceHelper.ItemSpriteName(tbItem.ItemType, tbItem.Index);
            // Name 처리
            this.textName.text = tbItem.GetName();
            // ability
            SetAbility();
            // 등급
            iconGrade.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Grade, tbItem.Rarity);
            // UI 교체
            this.textReinforceCount.text = string.Empty;
            // The reinforce text is cleared first and filled only for counts above zero, so 2
            // shows "+2".
            if (0 < itemInfo.reinforceCount)
            {
                this.textReinforceCount.text = string.Format("+{0}", itemInfo.reinforceCount);
            }
            // 티어
            textTier.gameObject.SetActive(0 < tbItem.TierMatch);
            // The tier label is hidden when TierMatch is zero or less but still receives its text.
            textTier.text = $"T{tbItem.TierMatch}";
        }

        void SetAbility()
        {
            // The name depends only on item type, while the value also uses the item's index and
            // reinforce count.
            var abilityTypeName = BF_DataManager.Instance.itemData.GetItemMainSubAbilityName(eItemAbilityMainSubType.Main, itemInfo.itemType);
            var abilityValue = BF_DataManager.Instance.itemData.GetItemMainSubAbility(eItemAbilityMainSubType.Main, itemInfo.itemType, itemInfo.itemIndex, itemInfo.reinforceCount);
            // 퍼센트인지 체크
            var unitText = string.Empty;
            var isPercent = BF_DataManager.Instance.itemData.CheckPercentMainSubAbility(eItemAbilityMainSubType.Main, itemInfo.itemType);
            if (isPercent)
            {
                // Percent abilities are stored as fractions, so 0.2 becomes 20 and is shown with
                // "%".
                abilityValue *= 100f;
                unitText = "%";
            }
            else
            {
                // Non-percent values are truncated toward zero, for example 37.8 becomes 37.
                abilityValue = (int)abilityValue;

                // Item type 4 also gets a distance unit: "m" for the metre setting, or a converted
                // value with "yd" for the feet setting. Any other setting adds no unit.
                if (itemInfo.itemType == 4)
                {
                    if (BF_DataManager.Instance.distanceUnitType == eUnitType.m)
                    {
                        unitText = eUnitType.m.ToString();
                    }
                    else if (BF_DataManager.Instance.distanceUnitType == eUnitType.ft)
                    {
                        // The value is multiplied by 100 before conversion, and the result is
                        // truncated again.
                        abilityValue = (int)BF_Util.ConvertUnit(abilityValue * 100f, eUnitType.yd);
                        unitText = eUnitType.yd.ToString();
                    }
                }
            }

            bool isRepairableItem = ItemData.IsRepairableItem(itemInfo.itemType, itemInfo.itemIndex);
            bool isCapsuleItem = ItemData.IsCapsuleItem(itemInfo.itemType);
            // The ability line is visible only for repairable or capsule items, but its text is
            // set either way.
            textAbility.gameObject.SetActive(isRepairableItem || isCapsuleItem);
            // With the "#.#" pattern a value of zero formats as an empty string, and 12 with
            // metres gives "Name 12m".
            textAbility.text = string.Format("{0} {1:#.#}{2}", abilityTypeName, abilityValue, unitText);
        }

        /// <summary>
        /// Opens the common item-info popup for the stored item with the normal button type.
        /// </summary>
        public void OnBtnSelect() { var popupInst = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo); popupInst.Open(this.itemInfo, eCommonItemInfo_ButtonType.Normal); }
    }
}

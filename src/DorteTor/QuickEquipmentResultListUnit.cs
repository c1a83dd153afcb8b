/*
 * Shows a quick-equip result row: the main ability name of an item type, the ability value of the
 * item currently equipped in that slot, and the value of the new item. It then equips the new item
 * through the inventory view model. GetAbility formats a value with the same percent, truncation
 * and distance-unit rules as the quick-equipment item row.
 */
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class QuickEquipmentResultListUnit : IBaseUi
    {
        [SerializeField] Text textAbilityName;
        [SerializeField] Text textAbilityBefore;
        [SerializeField] Text textAbilityAfter;

        public void SetActive(bool _isActive) { gameObject.SetActive(_isActive); }

        public void SetData(ItemInfo _itemInfo)
        {
            SetActive(true);
            textAbilityName.text = BF_DataManager.Instance.itemData.GetItemMainSubAbilityName(eItemAbilityMainSubType.Main, _itemInfo.itemType);

            // The previous item must be read before SetEquipItem runs below. Reading it afterwards
            // could return the new item, and both columns would then show the same value.
            var before = GameIoc.InventoryViewModel.GetEquipItemByType(_itemInfo.itemType);
            textAbilityBefore.text = GetAbility(before);
            textAbilityAfter.text = GetAbility(_itemInfo);

            // 장착
            GameIoc.InventoryViewModel.SetEquipItem(_itemInfo.itemType, _itemInfo.itemUId);
        }
        
        string GetAbility(ItemInfo _itemInfo)
        {
            var abilityValue = BF_DataManager.Instance.itemData.GetItemMainSubAbility(eItemAbilityMainSubType.Main, _itemInfo.itemType, _itemInfo.itemIndex, _itemInfo.reinforceCount);
            // 퍼센트인지 체크
            var unitText = string.Empty;
            var isPercent = BF_DataManager.Instance.itemData.CheckPercentMainSubAbility(eItemAbilityMainSubType.Main, _itemInfo.itemType);
            if (isPercent)
            {
                // A stored fraction of 0.05 becomes 5 and shows as "5%".
                abilityValue *= 100f;
                unitText = "%";
            }
            else
            {
                // Non-percent values are truncated first. For item type 4, a unit is then added
                // from the distance setting, and for the feet setting the value is converted to
                // yards.
                abilityValue = (int)abilityValue;

                if (_itemInfo.itemType == 4)
                {
                    if (BF_DataManager.Instance.distanceUnitType == eUnitType.m)
                    {
                        unitText = eUnitType.m.ToString();
                    }
                    else if (BF_DataManager.Instance.distanceUnitType == eUnitType.ft)
                    {
                        abilityValue = (int)BF_Util.ConvertUnit(abilityValue * 100f, eUnitType.yd);
                        unitText = eUnitType.yd.ToString();
                    }
                }
            }

            // The "#.#" pattern shows at most one decimal and renders zero as an empty string.
            var abilityValueText = string.Format("{0:#.#}", abilityValue);
            return string.Format("{0}{1}", abilityValueText, unitText);
        }
    }
}

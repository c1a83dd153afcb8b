/*
 * Fills one row of an item info list with a single ability: its name, a comparison string and an
 * up or down arrow. The compared value comes from the item table, or from an owned item when one
 * is given. It is compared against the same ability on the currently equipped item of the same
 * ItemType. A row where both are equal and the value is zero destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
    public class CommonItemInfo_AbilityListUnit : MonoBehaviour
    {
        [SerializeField]
        Text textAbilityName;
        [SerializeField]
        Text textAbility;
        [SerializeField]
        Image[] iconAbilityArrow;

        List<int> listAbilityType;
        int count;
        public void Init(Data.tb_Item _tbItem, List<int> _listAbilityType, int _count, ItemInfo _itemInfo = null)
        {
            listAbilityType = _listAbilityType;
            count = _count;
            textAbilityName.text = BF_DataManager.Instance.itemData.GetAbilityTypeName(listAbilityType[count]);

            Data.tb_ItemEx item = _tbItem as Data.tb_ItemEx;

            float nowValue = 0f;

            if (_itemInfo == null)
            {
                // Without an owned item, the table value is used; Ability is indexed by the
                // ability type code taken at position count.
                nowValue = item.Ability[listAbilityType[count]];
            }
            else// 고유 itemUid를 선택한경우 보유한 arbillty를 리턴
            {
                // An owned item's value comes from InventoryViewModel instead of the table, so
                // owned values are used in place of the table figures.
                nowValue = GameIoc.InventoryViewModel.GetHaveItemAbility(_itemInfo, listAbilityType[count], 0);
            }

            // Baseline for the comparison: the same ability on whatever is equipped in this
            // ItemType slot.
            float myValue = GameIoc.InventoryViewModel.GetEquipItemAbility(_tbItem.ItemType, listAbilityType[count]);

            textAbility.text = GameIoc.InventoryViewModel.GetEquipItemAbilityCompareString(listAbilityType[count], nowValue, myValue);

            iconAbilityArrow[0].gameObject.SetActive(false);
            iconAbilityArrow[1].gameObject.SetActive(false);

            // Positive means an upgrade and shows iconAbilityArrow[1]; negative shows
            // iconAbilityArrow[0]. For example, 12 against an equipped 10 gives 2, so the up arrow
            // is shown.
            float debug = nowValue - myValue;
            if (0 < debug)
            {
                iconAbilityArrow[1].gameObject.SetActive(true);
            }
            else if(debug < 0)
            {
                iconAbilityArrow[0].gameObject.SetActive(true);
            }
            else if(nowValue == 0)
            {
                // Only reached when both values are equal and zero, so abilities neither item has
                // are dropped. A zero value below an equipped 5 still shows its arrow.
                Destroy(gameObject);
            }
        }
    }
}

/*
 * One row of a reinforce preview, showing an ability's name with its value now and after
 * reinforcing. Init takes the ability type at position _count in the passed list, asks the
 * inventory model for the value with a last argument of 0 and of 1, and formats both. A row whose
 * current value is 0 destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BaseFrame;

namespace DorteTor
{
    public class ItemReinforce_AbilityListUnit : MonoBehaviour
    {
        [SerializeField]
        Text textAbilityName;

        [SerializeField]
        Text textAbility;

        [SerializeField]
        Text textAfterAbility;

        [SerializeField]
        Image imageArrow;

        List<int> abilityTypeList;
        int count;

        public void Init(ItemInfo _itemInfo, List<int> _abilityTypeList, int _count, bool _isMaxReinforce)
        {
            abilityTypeList = _abilityTypeList;

            count = _count;

            textAbilityName.text = BF_DataManager.Instance.itemData.GetAbilityTypeName(abilityTypeList[count]);

            float originAbility = GameIoc.InventoryViewModel.GetHaveItemAbility(_itemInfo, abilityTypeList[count], 0);
            textAbility.text = BF_DataManager.Instance.itemData.GetDisplayAbility((BF_Enum.eAbilityType)abilityTypeList[count], originAbility);

            float reinforceAbility = GameIoc.InventoryViewModel.GetHaveItemAbility(_itemInfo, abilityTypeList[count], 1);
            textAfterAbility.text = BF_DataManager.Instance.itemData.GetDisplayAbility((BF_Enum.eAbilityType)abilityTypeList[count], reinforceAbility);

            // Texts are set first; Unity's Destroy removes the object at the end of the frame
            // rather than at once.
            if (originAbility == 0)
            {
                Destroy(gameObject);
            }
        }
    }
}

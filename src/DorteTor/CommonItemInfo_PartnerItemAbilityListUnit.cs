/*
 * Fills one row of a partner item's ability list with the ability name and display text from the
 * table, and destroys the row when that ability's value is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
    public class CommonItemInfo_PartnerItemAbilityListUnit : MonoBehaviour
    {
        [SerializeField]
        Text textAbilityName;
        [SerializeField]
        Text textAbility;

        List<int> listAbilityType;
        int count;
        public void Init(Data.tb_PartnerItemEx _tbPartnerItem, List<int> _listAbilityType, int _count)
        {
            listAbilityType = _listAbilityType;
            count = _count;
            textAbilityName.text = BaseFrame.BF_DataManager.Instance.itemData.GetAbilityTypeName(listAbilityType[count]);

            float nowValue = _tbPartnerItem.Ability[listAbilityType[count]];

            textAbility.text = BaseFrame.BF_DataManager.Instance.itemData.GetDisplayAbility((BaseFrame.BF_Enum.eAbilityType)listAbilityType[count], nowValue);

            // The texts are set before the zero check, so a zero-value row is written and then
            // removed in the same call.
            if (nowValue == 0)
            {
                Destroy(gameObject);
            }
        }
    }
}

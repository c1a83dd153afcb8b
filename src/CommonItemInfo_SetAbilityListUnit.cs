/*
 * Shows one row of an item's set-option list: a set header line and one ability line. Init stores
 * the set number, the option record, the row position and whether the set is active, then calls
 * SetInfo, which hides both parts and rebuilds them. The header appears only on the first row of a
 * numbered set. The ability line always shows the type name and the formatted value from the
 * record at the row position.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor;
using DorteTor.Data;

public class CommonItemInfo_SetAbilityListUnit : MonoBehaviour
{
    [SerializeField] GameObject setInfo;
    [SerializeField] Text textSet;
    [SerializeField] GameObject abilityInfo;
    [SerializeField] Text textAbilityName;
    [SerializeField] Text textAbility;
    [SerializeField] Color[] textColor;  // 해당 색상을 보여줘야 할 텍스트들 (Color index = 1)

    // data
    int setNumber;
    bool isSet;
    tb_ItemSetOptionEx tbItemSetOption;
    int count;

    public void Init(int _setNumber, tb_ItemSetOptionEx _tbItemSetOption, int _setAbilityArrCount, bool _isSet)
    {
        setNumber = _setNumber;
        isSet = _isSet;
        tbItemSetOption = _tbItemSetOption;
        count = _setAbilityArrCount;
        SetInfo();
    }

    void SetInfo()
    {
        setInfo.SetActive(false);
        abilityInfo.SetActive(false);

        // The header is shown only when a set number is given and this is the first row (count 0),
        // so a set with several abilities shows its title once.
        if (0 < setNumber && count == 0)
        {
            // Name
            setInfo.SetActive(true);
            var text = BF_Localization.Instance.GetText("Popup_CommonItemInfo_Set", eTextCategory.Popup);
            textSet.text = string.Format(text, setNumber);
            textSet.color = isSet ? Color.white : Color.gray;
        }

        // Name
        abilityInfo.SetActive(true);
        var type = tbItemSetOption.OptionAbilityType_Normalized[count];
        textAbilityName.text = BF_DataManager.Instance.itemData.GetAbilityTypeName(type);

        // Value
        var value = tbItemSetOption.OptionAbilityValue_Normalized[count];
        var unit = string.Empty;
        var isPercent = BF_DataManager.Instance.itemData.CheckPercentAbilityType(type);
        if (isPercent)
        {
            // Percent types are stored as fractions, so 0.15 becomes 15 and is shown as "15%".
            value *= 100f;
            unit = "%";
        }

        // The "0.#" pattern keeps at most one decimal, so 12.34 shows as "12.3" and 12 shows as
        // "12".
        var valueText = string.Format("{0:0.#}", value);
        textAbility.text = string.Format("{0}{1}", valueText, unit);

        // textColor needs at least two entries: index 1 is used when the set is active and index 0
        // when it is not.
        textAbilityName.color = isSet ? textColor[1] : textColor[0];
        textAbility.color = isSet ? textColor[1] : textColor[0];
    }
}

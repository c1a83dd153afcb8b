/*
 * Builds the profile's ability list. Set first sums partner base stats and buffs, then adds them
 * to the player's total for every ability type from 1 up to End − 1. Each value is formatted by
 * the item data and shown as a row. The first call creates one row per type; later calls reuse the
 * rows by type.
 */
using System;
using System.Collections.Generic;
using BaseFrame;
using DorteTor;
using UnityEngine;

public class MyProfileStatusViewController : MonoBehaviour
{
    [SerializeField]
    private GameObject objectStatusItem;
    [SerializeField]
    private GameObject objectStatusGrid;

    List<MyProfileStatusScrollItemViewController> statusList;
    private float statusValue;
    private float[] partnerBaseAbility;
    private float[] partnerBuffAbility;

    // Use this for initialization
    void Awake()
    {
        // The two arrays are sized to End, so they can be indexed directly by an ability type
        // value.
        statusList = new List<MyProfileStatusScrollItemViewController>();
        statusList.Clear();
        partnerBaseAbility = new float[(int)BF_Enum.eAbilityType.End];
        partnerBuffAbility = new float[(int)BF_Enum.eAbilityType.End];
    }

    public void Set()
    {
        SetPartnerAbility();
        BF_Singleton<BF_DataManager>.Instance.itemData.SetItemSetAbility();
        // Type 0 is skipped, which is why rows are stored at type − 1.
        for (int i = 1; i < (int)BF_Enum.eAbilityType.End; i++)
        {
            statusValue = 0.0f;
            statusValue = BF_Singleton<BF_DataManager>.Instance.playerData.GetTotalAbility((BF_Enum.eAbilityType)i);
            statusValue += partnerBaseAbility[i];
            statusValue += partnerBuffAbility[i];
            AddStatusList(BF_Singleton<BF_Localization>.Instance.GetText(string.Format("AbilityName_{0}", i), eTextCategory.AbilityName),
                (BF_Enum.eAbilityType)i, statusValue);
        }
        // Moves the grid back to y = 0 so the list shows from the top.
        objectStatusGrid.transform.localPosition = new Vector3(objectStatusGrid.transform.localPosition.x, 0.0f, 0.0f);
    }

    private void SetPartnerAbility()
    {
        // Both arrays are zeroed first because buff values are added with += and would otherwise
        // grow on every Set.
        for (int i = 0; i < partnerBaseAbility.Length; i++)
        {
            partnerBaseAbility[i] = 0;
            partnerBuffAbility[i] = 0;
        }

        var allPartnerStatus = GameIoc.PartnerViewModel.GetStatus(PartnerStatusFilter.AllPartner, true);

        foreach (var allPartnerStat in allPartnerStatus)
        {
            // Assignment, not addition: if a type appears twice, the last value wins.
            partnerBaseAbility[(int)allPartnerStat.Type] = allPartnerStat.Value;
        }

        var passiveSkill = DorteTor.GameIoc.PartnerViewModel.GetPartnerSkill().Passive;
        // Adds every passive skill's ability array. Each array must be at least End long.
        for (int i = 0; i < passiveSkill.Length; i++)
        {
            for (int j = 0; j < partnerBuffAbility.Length; j++)
            {
                partnerBuffAbility[j] += passiveSkill[i].Item.Ability[j];
            }
        }

        var partnerCheerData = DorteTor.GameIoc.PartnerViewModel.GetPartnerCheerData();
        // Only the first selected cheer entry is added; the loop stops there.
        for (int i = 0; i < partnerCheerData.Length; i++)
        {
            if (partnerCheerData[i].Selected == true)
            {
                for (int j = 0; j < partnerBuffAbility.Length; j++)
                {
                    partnerBuffAbility[j] += partnerCheerData[i].Item.Ability[j];
                }
                break;
            }
        }
    }
    private void AddStatusList(string _name, BF_Enum.eAbilityType _type, float _value)
    {
        string newValue = BF_Singleton<BF_DataManager>.Instance.itemData.GetDisplayAbility(_type, _value);
        // Once End − 1 rows exist, one per type, the row at type − 1 is rewritten. Otherwise a new
        // row is created and appended, so rows are added in type order.
        if (statusList.Count >= (int)BF_Enum.eAbilityType.End - 1)
        {
            statusList[(int)_type - 1].gameObject.SetActive(0 < _value);
            statusList[(int)_type - 1].Set(_name, newValue);
        }
        else
        {
            GameObject obj = Instantiate(this.objectStatusItem, Vector3.zero, Quaternion.identity, objectStatusGrid.transform);
            // A row's visibility follows its value: rows for zero or negative values are hidden.
            obj.SetActive(0 < _value);
            obj.transform.localPosition = Vector3.zero;

            MyProfileStatusScrollItemViewController con = obj.GetComponent<MyProfileStatusScrollItemViewController>();
            con.Set(_name, newValue);
            statusList.Add(con);
        }
    }
}

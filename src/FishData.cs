/*
 * Holds the table row of the fish being fought, a reserved predator row that ApplyPredatorFishData
 * swaps in, and the stage's fish list. GetTotalFishAbility combines the row's base ability with
 * angry-stack and event bonuses read from FishEventData, so SetTbFish must run before it.
 */
using System.Collections.Generic;
using BaseFrame;
using UnityEngine;
using DorteTor.Data;

public class FishData
{
    public bool isPredator;


    private tb_FishEx tbFish;
    private tb_FishEx tbPredatorFish;
    private List<int> bitableFishList; // 낚일 수 있는 fish 리스트
    private int[] stageFishList;
    private List<int> stagePredatorFishList;  // 조급물

    public int serverBait_FishIndex; // 서버에서 내려온 인덱스
    public int serverBitingFishIndex; // 서버에서 내려온 인덱스
    public float serverBitingFishSize; // 서버에서 내려온 사이즈
    public int serverBitingFishExp; // 서버에서 내려온 경험치
    public int serverBitingFishCoin; // 서버에서 내려온 코인
    public bool serverIsReservePredator;
    public int remainFishHp;
    public bool IsReservePredator;

    public FishData()
    {
        bitableFishList = new List<int>();
        stagePredatorFishList = new List<int>();
    }

    public void SetTbFish(int _fishIndex)
    {
        tbFish = TableData.Instance.GetFish(_fishIndex);
    }

    public tb_FishEx GetTbFish()
    {
        return tbFish;
    }

    public void SetPredatorFish(int _fishIndex)
    {
        tbPredatorFish = TableData.Instance.GetFish(_fishIndex);
    }

    public tb_FishEx GetPredatorFish()
    {
        return tbPredatorFish;
    }

    // 예약 조급물이 활성화 돼서, Fish 프리팹을 조급물로 교체하기 전에 호출
    public void ApplyPredatorFishData()
    {
        // After this, every ability read and the group event index come from the predator row.
        tbFish = tbPredatorFish;
    }

    public void SetBrakeValue(eBrakeResult _result = eBrakeResult.Miss)
    {
    }

    public void SetStageFishList(int[] _stageFishList)
    {
        stageFishList = _stageFishList;
    }

    public void SetStagePredatorFishList()
    {
        stagePredatorFishList.Clear();
        for (int i = 0; i < stageFishList.Length; i++)
        {
            // SetStageFishList must run first, since stageFishList is null until then.
            if (TableData.Instance.GetFish(stageFishList[i]).IsPredator())
                stagePredatorFishList.Add(stageFishList[i]);
        }
    }

    public float GetTotalFishAbility(BF_Enum.eFishAbilityType _eFishAbilityType)
    {
        float fishAbilityValue = 0;
        // The Ability array is indexed by the enum's numeric value, so it needs an entry for every
        // type requested; MoveSpeed is divided by 100 before bonuses.
        float temp = tbFish.Ability[(int)_eFishAbilityType];
        if (_eFishAbilityType == BF_Enum.eFishAbilityType.MoveSpeed)
        {
            temp = temp / 100f;
        }
        float angryValue = 0;
        for (int i = 0; i < BF_DataManager.Instance.fishEventData.angryStackCount; i++)  // 분노 중첩수만큼 곱연산  ex) 1스택 : (1 + EventAbility) X (1 + AngryAbility)
        {
            angryValue = BF_DataManager.Instance.fishEventData.GetFishEventAngryAbility(_eFishAbilityType);
            temp *= (1 + angryValue);
        }

        float eventValue = BF_DataManager.Instance.fishEventData.GetFishEventAbility(_eFishAbilityType);

        // Example: base 200 with 2 angry stacks at 10 gives 200 times 1.1 times 1.1 = 242, and an
        // event value of 20 then gives 242 times 1.2 = 290.4.
        fishAbilityValue = temp * (1 + eventValue);
        return fishAbilityValue;
    }

    public int GetFishGroupEventIndex()
    {
        return tbFish.GroupEventType;
    }
}

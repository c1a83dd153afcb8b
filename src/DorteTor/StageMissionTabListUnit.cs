/*
 * Shows one stage tab in the mission screen. Init stores the owning MissionStageObj and stage row,
 * then Refresh shows the selected or unselected button and a reward mark. The mark appears if any
 * mission of that stage has the Reward status. Tapping the tab plays a sound and passes the stage
 * back to MissionStageObj.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using BaseFrame;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;

namespace DorteTor
{
public class StageMissionTabListUnit : MonoBehaviour {

    private MissionStageObj missionStageObj;

    [SerializeField] private Text[] txtName;
    [SerializeField] private Button[] buttons;
    [SerializeField] private Image rewardMark;

    [HideInInspector] public tb_Stage tbStage;

    private int count;

    private bool isSelected = false;

    public void Init(MissionStageObj _missionStageObj, tb_Stage _tbStage, int _count)
    {
        this.missionStageObj = _missionStageObj;
        this.tbStage = _tbStage;
        this.count = _count;

        // Both labels get the same stage name, one for each button state.
        txtName[0].text = _tbStage.GetName();
        txtName[1].text = _tbStage.GetName();

        Refresh();
    }

    public void Refresh()
    {
        // The tab counts as selected when the owner's current stage index equals this stage's
        // Index. buttons[0] is the unselected look and buttons[1] the selected one.
        isSelected = missionStageObj.nowTabStageIndex == tbStage.Index;

        buttons[0].gameObject.SetActive(!isSelected);
        buttons[1].gameObject.SetActive(isSelected);

        bool hasReward = ExistRewardMission();	//보상을 받을 수 있는지 여부

        rewardMark.gameObject.SetActive(hasReward);
    }

    public bool ExistRewardMission()
    {
        bool hasReward = false;
        // Scans this stage's missions and stops at the first one with Reward status. An empty list
        // gives false.
        List<MissionDataInfo> list = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfolistForStage(tbStage.Index);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].missionStatus == eMissionStatus.Reward)
            {
                hasReward = true;
                break;
            }
        }
        return hasReward;
    }

	public void OnBtnSelect()
    {
		BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tab);
        missionStageObj.OnSelectFromTabSlot(tbStage);
    }
}
}

/*
 * Fills one achievement-mission row from the data manager's tempMissionDataList and lets the
 * player claim its reward. ScrollCellIndex binds the row to an entry by index, writes the title,
 * name and reward slots, then draws progress and status; Refresh redraws only progress and status.
 * A claim goes to the server. The response either updates the claimed entry or replaces it with
 * the next mission, then broadcasts MissionAchieveObj.RefreshAllMessage and shows the reward
 * popup, whose close callback may open the contents guide.
 */
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using UnityEngine;
using UnityEngine.UI;

public class AchieveMissionListUnit : MonoBehaviour
{
    [SerializeField] private Text txtTitle;
    [SerializeField] private Text txtName;
    [SerializeField] private Text txtAchieveCount;
    [SerializeField] private GameObject[] statusObj;
    [SerializeField] private Button[] btnReward;
    [SerializeField] private AtlasImage[] rewardIcon;
    [SerializeField] private Text[] rewardCount;
    [SerializeField] private RawImage[] rewardBg;
    
    
    /// <summary>
    /// Set in ScrollCellIndex and read by every later handler, so ScrollCellIndex must run before
    /// any of them.
    /// </summary>
    private MissionDataInfo missionDataInfo;
    private int count;

    

    /// <summary>
    /// _count must be a valid index into tempMissionDataList.
    /// </summary>
    private void ScrollCellIndex(int _count)
    {
        missionDataInfo = BF_Singleton<BF_DataManager>.Instance.missionData.tempMissionDataList[_count];
        count = _count;

        tb_MissionAchieve missionAchieve = TableData.Instance.GetMissionAchieve(missionDataInfo.missionIndex);
        txtTitle.text = missionAchieve.GetTitle();
        
        txtName.text = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionName(missionAchieve.GetName(), missionDataInfo);

        // Hides every slot first, so a slot filled by an earlier binding with more rewards does
        // not stay visible.
        for (int i = 0; i < rewardIcon.Length; i++)
        {
            btnReward[i].gameObject.SetActive(false);
            rewardIcon[i].gameObject.SetActive(false);
        }
        
        // One slot per reward, so rewardIndex must not be longer than the slot arrays. For
        // example, two rewards on four slots shows slots 0 and 1 and leaves 2 and 3 hidden.
        for (int i = 0; i < missionDataInfo.rewardIndex.Length; i++)
        {
            btnReward[i].gameObject.SetActive(true);
            rewardIcon[i].gameObject.SetActive(true);

            // Partner items and normal items use different atlases and tables, so this test
            // decides both the sprite source and which table supplies the rarity for the
            // background.
            if(ResourceHelper.IsPartnerItemFromIndex(missionDataInfo.rewardIndex[i]))
            {
                rewardIcon[i].atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
                rewardIcon[i].spriteName = ResourceHelper.PartnerItemSpriteName(missionDataInfo.rewardIndex[i]);

                tb_PartnerItemEx itemData = tb_PartnerItem.Manager.GetItemByIndex(missionDataInfo.rewardIndex[i]);
                rewardBg[i].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, itemData.Rarity);
            }
            else
            {
                rewardIcon[i].atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                rewardIcon[i].spriteName = ResourceHelper.ItemSpriteName(missionDataInfo.rewardIndex[i]);

                tb_ItemEx itemData = tb_Item.Manager.GetItemByIndex(missionDataInfo.rewardIndex[i]);
                rewardBg[i].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, itemData.Rarity);
            }
            
            rewardCount[i].text = string.Format("{0}", missionDataInfo.rewardCount[i]);
        }

        SetAchieveCount();
        SetMissionStatus();    
    }
    
    private void SetAchieveCount()
    {
        // Clamps progress to the target and writes it back into the shared entry. For example,
        // nowCount 12 with target_count 10 becomes 10 and shows "10 / 10".
        if (missionDataInfo.target_count < missionDataInfo.nowCount)
        {
            missionDataInfo.nowCount = missionDataInfo.target_count;
        }

        txtAchieveCount.text = string.Format("{0} / {1}", missionDataInfo.nowCount, missionDataInfo.target_count);
    }

    private void SetMissionStatus()
    {
        // statusObj is ordered by the numeric value of eMissionStatus. Only the object whose index
        // equals the status is shown, and none is shown if the status is past the array.
        for (int i = 0; i < statusObj.Length; i++)
        {
            statusObj[i].SetActive((int)missionDataInfo.missionStatus == i);
        }
    }

    public void Refresh()
    {
        SetAchieveCount();
        SetMissionStatus();
    }

    public void OnBtnSelect()
    {
        
    }

    public void OnBtnReward()
    {
        // Claims only while connected to the server.
        if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
        {
            MissionRewardService service = MissionRewardService.Spawn();
            service.Context.mission_idx = missionDataInfo.missionIndex;
            service.Request(true).OnSuccess(res => { OnCompleteServerMissionReward(res); });
        }
        else
        {
            
        }
    }

    private void OnCompleteServerMissionReward(MissionRewardService.ResponseContext res)
    {
		// With no follow-up mission, the claimed entry is updated in place. Otherwise the claimed
		// entry is removed by its index and the next mission of the chain is stored and passed to
		// CheckPlatformAchievement.
		if (res.next_mission == null)
		{
			BF_Singleton<BF_DataManager>.Instance.missionData.SetMissionDataInfo(res.mission);
		}
		else
		{
            BF_Singleton<BF_DataManager>.Instance.missionData.RemoveMissionDataInfo(res.mission.mission_idx);
            BF_Singleton<BF_DataManager>.Instance.missionData.SetMissionDataInfo(res.next_mission);
            BF_Singleton<BF_DataManager>.Instance.missionData.CheckPlatformAchievement(res.next_mission);
        }

		GameMessenger.Instance.Send<MissionAchieveObj.RefreshAllMessage>();

		BF_PopupManager.PopupMissionRewardReceiveNotify(res.player, res.reward_currencies, res.reward_items, res.reward_partner_invens, res.reward_gifts, res.reward_exp, res.reward_supply_boxes, CheckUnlockContents);
	}

	/// <summary>
	/// Runs when the reward popup closes, and opens the guide only when unlockContentsType is
	/// positive.
	/// </summary>
	private void CheckUnlockContents()
	{
		if (0 < BF_Singleton<BF_DataManager>.Instance.unlockContentsType)
		{
			Parameters parameters = FlowNavigationHelper.SpawnParam();
			parameters["did_ok"] = null;
			FlowNavigationHelper.PushPopup(ePopupUi.Popup_ContentsOpenGuide, parameters);
		}
	}

	/// <summary>
	/// _arrIndex is the reward slot of the pressed button and must be below rewardIndex.Length.
	/// </summary>
	public void OnBtnRewardInfo(int _arrIndex)
	{
		Popup_CommonItemInfo popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
		popup.OpenGainItem(missionDataInfo.rewardIndex[_arrIndex], missionDataInfo.rewardCount[_arrIndex]);
	}
}

/*
 * Fills one daily-mission row and lets the player claim its reward. Init stores the owning
 * MissionDailyObj and the entry, writes the title, name and reward slots, then draws progress and
 * status; Refresh redraws only progress and status. Online, a claim stores the server's mission,
 * refreshes the owner's list and group completion, then shows the reward popup, whose close may
 * open the contents guide. Offline, the entry is marked Complete locally and the same refreshes
 * run.
 */
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 미션 관련 ListCell Unit 클래스
/// </summary>
public class DailyMissionListUnit : MonoBehaviour
{
    /// <summary>
    /// Owner used after a claim to refresh the rows and recheck group completion.
    /// </summary>
    private MissionDailyObj missionObj;

    [SerializeField] private Text txtTitle;
    [SerializeField] private Text txtName;
    [SerializeField] private Text txtAchieveCount;
    [SerializeField] private GameObject[] statusObj;
    [SerializeField] private Button[] btnReward;
    [SerializeField] private AtlasImage[] rewardIcon;
    [SerializeField] private Text[] rewardCount;
    [SerializeField] private RawImage[] rewardBg;
    
    private MissionDataInfo missionDataInfo;
    private int count;

    /// <summary>
    /// Must run before any other member, since they all read missionDataInfo.
    /// </summary>
    public void Init(MissionDailyObj _missionObj, MissionDataInfo _missionData, int _count)
    {
        missionObj = _missionObj;
        missionDataInfo = _missionData;
        count = _count;

        tb_MissionDaily tbMissionDaily = TableData.Instance.GetMissionDaily(missionDataInfo.missionIndex);
        txtTitle.text = tbMissionDaily.GetTitle();
        
        txtName.text = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionName(tbMissionDaily.GetName(), missionDataInfo);

        // Hides every slot first, so slots from a binding with more rewards do not linger.
        for (int i = 0; i < rewardIcon.Length; i++)
        {
            btnReward[i].gameObject.SetActive(false);
            rewardIcon[i].gameObject.SetActive(false);
        }

        // One slot per reward, so rewardIndex must fit the slot arrays and rewardCount must be at
        // least as long as rewardIndex.
        for (int i = 0; i < missionDataInfo.rewardIndex.Length; i++)
        {
            btnReward[i].gameObject.SetActive(true);
            rewardIcon[i].gameObject.SetActive(true);

            // The index picks the partner-item or normal-item atlas and table; the rarity from
            // that table selects the background.
            if (ResourceHelper.IsPartnerItemFromIndex(missionDataInfo.rewardIndex[i]))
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
        // Clamps progress to the target in the shared entry; for example, 7 of 5 is shown as "5 /
        // 5".
        if (missionDataInfo.target_count < missionDataInfo.nowCount)
        {
            missionDataInfo.nowCount = missionDataInfo.target_count;
        }

        txtAchieveCount.text = string.Format("{0} / {1}", missionDataInfo.nowCount, missionDataInfo.target_count);
    }

    private void SetMissionStatus()
    {
        // Shows only the object whose index equals the numeric status.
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
        BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
    }

    public void OnBtnReward()
    {
        BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

        if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
        {
            MissionRewardService service = MissionRewardService.Spawn();
            service.Context.mission_idx = missionDataInfo.missionIndex;
            service.Request(true).OnSuccess(res => { OnCompleteServerMissionReward(res); });
        }
        else
        {
            // Offline path: the status is set straight to Complete, then the rows redraw before
            // group completion is checked.
            missionDataInfo.missionStatus = eMissionStatus.Complete;
            missionObj.ui.Refresh();
            missionObj.Refresh();
        }
    }

    private void OnCompleteServerMissionReward(MissionRewardService.ResponseContext res)
	{
		// The server's copy of the mission is stored first, so the refreshes below see the claimed
		// state.
		BF_Singleton<BF_DataManager>.Instance.missionData.SetMissionDataInfo(res.mission);
		missionObj.ui.Refresh();
		missionObj.Refresh();
		BF_PopupManager.PopupMissionRewardReceiveNotify(res.player, res.reward_currencies, res.reward_items, res.reward_partner_invens, res.reward_gifts, res.reward_exp, res.reward_supply_boxes, CheckUnlockContents);
	}

	private void CheckUnlockContents()
	{
		// Opens the guide only when unlockContentsType is positive.
		if (0 < BF_Singleton<BF_DataManager>.Instance.unlockContentsType)
		{
			Parameters parameters = FlowNavigationHelper.SpawnParam();
			parameters["did_ok"] = null;
			FlowNavigationHelper.PushPopup(ePopupUi.Popup_ContentsOpenGuide, parameters);
		}
	}

	// 보상 아이템 정보창
	public void OnBtnRewardInfo(int _arrIndex)
	{
		// _arrIndex is the pressed slot and must be below rewardIndex.Length.
		Popup_CommonItemInfo popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
		popup.OpenGainItem(missionDataInfo.rewardIndex[_arrIndex], missionDataInfo.rewardCount[_arrIndex]);
	}
}

/*
 * Fills one list cell for a stage mission. ScrollCellIndex takes a position in the data manager's
 * tempMissionDataList and shows the mission's title, name, reward icons, progress count and
 * status. Refresh redraws only the count and status. The buttons either open the mission info for
 * missions in progress or complete, or open an item-info popup for one reward slot.
 */
using UnityEngine;
using BaseFrame;

public class StageMissionListUnit : MonoBehaviour {

    [SerializeField] private UnityEngine.UI.Text txtTitle;
    [SerializeField] private UnityEngine.UI.Text txtName;
    [SerializeField] private UnityEngine.UI.Text txtAchieveCount;

    /// <summary>
    /// One object per mission status, matched by the enum's integer value.
    /// </summary>
    [SerializeField] private GameObject[] statusObj;
    [SerializeField] private UnityEngine.UI.Button[] btnReward;
    [SerializeField] private AtlasImage[] rewardIcon;
    [SerializeField] private UnityEngine.UI.RawImage[] rewardBg;
    [SerializeField] private UnityEngine.UI.Text[] rewardCount;

    /// <summary>
    /// Mission shown by this cell; set by ScrollCellIndex, which must run before Refresh or any
    /// button handler.
    /// </summary>
    private BaseFrame.MissionDataInfo missionDataInfo;
    /// <summary>
    /// Position of this mission in tempMissionDataList; only used in the debug log.
    /// </summary>
    private int count;

    private void ScrollCellIndex(int _count)
    {
        missionDataInfo = BF_Singleton<BaseFrame.BF_DataManager>.Instance.missionData.tempMissionDataList[_count];
        count = _count;

        DorteTor.Data.tb_MissionStage missionTable = DorteTor.Data.TableData.Instance.GetMissionStage(missionDataInfo.missionIndex);

        txtTitle.text = DorteTor.Data.TableExtension.GetTitle(missionTable);
        txtName.text = BF_Singleton<BaseFrame.BF_DataManager>.Instance.missionData.GetMissionName(DorteTor.Data.TableExtension.GetName(missionTable), missionDataInfo);

        // The DontKnow status replaces the text set just above, so hidden missions show only
        // question marks.
        if (missionDataInfo.missionStatus == BaseFrame.eMissionStatus.DontKnow)
        {
            txtTitle.text = "???";
            txtName.text = "?????";
        }

        // Hides every reward slot first, so a reused cell does not keep slots from its previous
        // mission.
        for (int i = 0; i < rewardIcon.Length; ++i)
        {
            btnReward[i].gameObject.SetActive(false);
            rewardIcon[i].gameObject.SetActive(false);
        }

        // Turns on one slot per reward. rewardIndex must not be longer than the slot arrays, and
        // rewardCount must have an entry for each reward.
        for (int i = 0; i < missionDataInfo.rewardIndex.Length; ++i)
        {
            btnReward[i].gameObject.SetActive(true);
            rewardIcon[i].gameObject.SetActive(true);

            // Partner-item rewards use the partner atlas and partner table rarity. All other
            // rewards are looked up in the item table.
            if (DorteTor.ResourceHelper.IsPartnerItemFromIndex(missionDataInfo.rewardIndex[i]))
            {
                rewardIcon[i].atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
                rewardIcon[i].spriteName = DorteTor.ResourceHelper.PartnerItemSpriteName(missionDataInfo.rewardIndex[i]);
                DorteTor.Data.tb_PartnerItemEx pii = DorteTor.Data.tb_PartnerItem.Manager.GetItemByIndex(missionDataInfo.rewardIndex[i]);
                rewardBg[i].texture = BF_Singleton_MonoBehaviour<BaseFrame.BF_App>.Instance.GetTextureIcon(BaseFrame.BF_Enum.eIconType.ItemRarity_Bg, pii.Rarity);
            }
            else
            {
                DorteTor.Data.tb_ItemEx itemId = DorteTor.Data.tb_Item.Manager.GetItemByIndex(missionDataInfo.rewardIndex[i]);
                rewardIcon[i].atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                rewardIcon[i].spriteName = DorteTor.ResourceHelper.ItemSpriteName(missionDataInfo.rewardIndex[i]);
                rewardBg[i].texture = BF_Singleton_MonoBehaviour<BaseFrame.BF_App>.Instance.GetTextureIcon(BaseFrame.BF_Enum.eIconType.ItemRarity_Bg, itemId.Rarity);
            }
            rewardCount[i].text = string.Format("{0}", missionDataInfo.rewardCount[i]);
        }

        SetAchieveCount();
        SetMissionStatus();
    }

    private void SetAchieveCount()
    {
        // Clamps the shown progress to the target, e.g. a nowCount of 12 with a target of 10 shows
        // "10 / 10".
        if (missionDataInfo.target_count < missionDataInfo.nowCount)
            missionDataInfo.nowCount = missionDataInfo.target_count;

        txtAchieveCount.text = string.Format("{0} / {1}", missionDataInfo.nowCount, missionDataInfo.target_count);
    }

    private void SetMissionStatus()
    {
        // Shows only the status object whose index equals the status value. If the value is
        // outside the array, every object stays hidden.
        for (int i = 0; i < statusObj.Length; ++i)
        {
            statusObj[i].SetActive(missionDataInfo.missionStatus == (BaseFrame.eMissionStatus)i);
        }
    }

    public void Refresh()
    {
        SetAchieveCount();
        SetMissionStatus();
    }

    public void OnBtnSelect()
    {
        Debug.Log("[StageMissionListUnit] OnBtnSelect missionStatus: " + missionDataInfo.missionStatus + " count: " + count + " " + txtName.text);

        // Only Progress and Complete open the info screen; every other status does nothing on tap.
        switch (missionDataInfo.missionStatus)
        {
            case BaseFrame.eMissionStatus.Progress:
            case BaseFrame.eMissionStatus.Complete:
                BF_Singleton_MonoBehaviour<BaseFrame.MissionStageStoryManager>.Instance.OpenMissionStageInfo(missionDataInfo);
                break;

            default:
                break;
        }

    }

    public void OnBtnReward()
    {

    }

    /// <summary>
    /// _arrIndex is the reward slot index, the same one used for rewardIndex and rewardCount.
    /// </summary>
    public void OnBtnRewardInfo(int _arrIndex)
    {
        var popup = DorteTor.FlowNavigationHelper.PushPopup<DorteTor.Popup_CommonItemInfo>(DorteTor.ePopupUi.Popup_CommonItemInfo);
        popup.OpenGainItem(missionDataInfo.rewardIndex[_arrIndex], missionDataInfo.rewardCount[_arrIndex]);
    }
}

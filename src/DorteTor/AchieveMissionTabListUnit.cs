/*
 * One achievement tab button. Init stores the controller and tab number, writes the localized
 * label to both button states and refreshes. Refresh shows the selected or unselected button by
 * comparing repeatInfo with the controller's nowTabIndex, and shows the reward mark when any
 * mission of the tab is claimable. A click plays the tab sound and asks the controller to select
 * this tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Data;
using DigitalOpus.MB.Core;
using DorteTor.Service;
using BaseFrame;

namespace DorteTor
{
    /// <summary>
    /// 도전과제 탭 리스트 개별 유닛입니다.
    /// </summary>
    public class AchieveMissionTabListUnit : MonoBehaviour
    {
		private MissionAchieveObj missionAchieveObj;

		[SerializeField] private Text[] txtName;

		/// <summary>
		/// Index 0 is shown when the tab is not selected and index 1 when it is.
		/// </summary>
		[SerializeField] private Button[] buttons;

		[SerializeField] private Image rewardMark;
        
		/// <summary>
		/// 1-based tab number, also used to fetch this tab's missions.
		/// </summary>
		[HideInInspector] public int repeatInfo;

		private int count;
		private bool isSelected;

		public void Init(MissionAchieveObj _missionAchieveObj, int _repeatInfo, int _count)
		{
			missionAchieveObj = _missionAchieveObj;
			repeatInfo = _repeatInfo;
			count = _count;

			string textName = BF_Singleton<BF_Localization>.Instance.GetText("Mission_Tab_Achieve_Detail_" + count, BaseFrame.eTextCategory.Mission);
			txtName[0].text = textName;
			txtName[1].text = textName;

			Refresh();
		}

		public void Refresh()
		{
            isSelected = (missionAchieveObj.nowTabIndex == repeatInfo);

            buttons[0].gameObject.SetActive(!isSelected);
			buttons[1].gameObject.SetActive(isSelected);

            bool isActive = ExistRewardMission();
			rewardMark.gameObject.SetActive(isActive);
        }

		/// <summary>
		/// True once any mission in the tab has status Reward. Complete does not count, and an
		/// empty tab gives false.
		/// </summary>
		public bool ExistRewardMission()
		{
			bool isActive = false;

			List<MissionDataInfo> missionDataInfolist = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfolistForAchieve(repeatInfo);
			for(int i = 0; i < missionDataInfolist.Count; i++)
			{
				if (missionDataInfolist[i].missionStatus == eMissionStatus.Reward)
				{
					isActive = true;
					break;
				}
			}

			return isActive;
		}

		public void OnBtnSelect()
		{
			BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tab);
            missionAchieveObj.OnSelectFromTabSlot(repeatInfo);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor.UI
{
	/// <summary>
	/// The view of the achievement tab: the tab row, the list of the chosen tab's missions (cells
	/// read missionData.tempMissionDataList) and the reward units shown by mission index. It owns
	/// its MissionAchieveObj, which reaches it through ui.
	/// </summary>
	public class AchieveMissionObj : MonoBehaviour
	{
		public AchieveMissionTabSlots scrollTabObj;
		[SerializeField] private LoopVerticalScrollRect scrollMission;

		public readonly Dictionary<int, DailyCompleteRewardListUnit> rewardByAchieveQuestDic = new Dictionary<int, DailyCompleteRewardListUnit>();

		public MissionAchieveObj missionObj { get; private set; }

		private Popup_Mission popup;

		private void Awake()
		{
			missionObj = new MissionAchieveObj();
			missionObj.ui = this;
		}

		/// <summary>
		/// A claimed achievement (RefreshAllMessage) lists its tab again, as the claim brings the
		/// next mission, and redraws the popup's reward marks.
		/// </summary>
		private void OnEnable()
		{
			GameMessenger.Instance.Register<MissionAchieveObj.RefreshAllMessage>(this, _ =>
			{
				missionObj.OnSelectFromTabSlot(Mathf.Max(1, missionObj.nowTabIndex));
				if (popup != null)
					popup.Refresh();
			});
		}

		private void OnDisable()
		{
			GameMessenger.Instance.Unregister(this);
		}

		public void Init(Popup_Mission _popup)
		{
			popup = _popup;
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void ShowMission()
		{
			SetActive(true);
			missionObj.InitLocalData();
			missionObj.InSceneInit();
		}

		public bool ExistRewardMission()
		{
			return BF_Singleton<BF_DataManager>.Instance.missionData.ExistRewardMission(eMissionType.Normal);
		}

		public void CreateCellList()
		{
			scrollMission.totalCount = missionObj.achieveMissionDataList.Count;
			BF_Singleton<BF_DataManager>.Instance.missionData.tempMissionDataList = missionObj.achieveMissionDataList;
			scrollMission.RefillCells();
		}
	}
}

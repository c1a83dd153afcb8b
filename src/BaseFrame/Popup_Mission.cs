/*
 * Shows a mission popup with three tabs, one each for story, daily and achievement missions, and
 * each tab has its own panel object. Show reads the starting tab and a stage tab index from its
 * parameters, gives each panel a reference back to this popup, and then builds the view. SetData
 * turns on the selected tab's "on" button, hides all panels and opens the one for the selected
 * type. It then sets one reward mark per type from that panel's ExistRewardMission.
 */
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DorteTor;
using DorteTor.Data;
using UniRx;

namespace BaseFrame
{
	public class Popup_Mission : IBaseUi
	{
		[SerializeField]
		private MissionStageObj missionStageObj;

		[SerializeField]
		public DorteTor.UI.DailyMissionObj missionDailyObj;

		[SerializeField]
		private DorteTor.UI.AchieveMissionObj missionAchieveObj;

		[SerializeField]
		private Image[] rewardMark;


		/// <summary>
		/// Holds an eMissionType value as an int, and it is also the tab number used in the button
		/// names.
		/// </summary>
		[HideInInspector] public int selectMissionType;
		[HideInInspector] public int selectStageMissionTabIndex;


		void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
			InitInternalSprite();
		}

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			// These values are read before the panels are initialised, so each panel's Init can
			// already see them through this popup.
			selectMissionType = parameters.GetValue<int>("mission_type");
			selectStageMissionTabIndex = parameters.GetValue<int>("stage_index");

			missionStageObj.Init(this);
			missionDailyObj.Init(this);
			missionAchieveObj.Init(this);
			SetData();
		}

		void SetData()
		{
			// Tabs 0 to 2 are matched against selectMissionType. If it is 1, for example, only
			// Button_Tab_on_1 and the off buttons of tabs 0 and 2 stay active.
			for (int i = 0; i < 3; i++)
			{
				if (selectMissionType == (int)i)
				{
					Buttons[string.Format("Button_Tab_off_{0}", i)].gameObject.SetActive(false);
					Buttons[string.Format("Button_Tab_on_{0}", i)].gameObject.SetActive(true);
				}
				else
				{
					Buttons[string.Format("Button_Tab_off_{0}", i)].gameObject.SetActive(true);
					Buttons[string.Format("Button_Tab_on_{0}", i)].gameObject.SetActive(false);
				}
			}
			// Every panel is hidden before the selected one is opened, so only one panel shows
			// after a tab switch.
			missionStageObj.SetActive(false);
			missionDailyObj.SetActive(false);
			missionAchieveObj.SetActive(false);

			switch ((eMissionType)selectMissionType)
			{
				case eMissionType.Story:
					missionStageObj.ShowMission();
					break;
				case eMissionType.Daily:
					missionDailyObj.ShowMission();
					break;
				case eMissionType.Normal:
					missionAchieveObj.ShowMission();
					break;
			}
			
			SetNewMark();
		}


		void SetNewMark()
		{
			// The marks are indexed by the enum's int value, so rewardMark needs an entry at each
			// of these three values.
			rewardMark[(int)eMissionType.Story].gameObject.SetActive(missionStageObj.ExistRewardMission());
			rewardMark[(int)eMissionType.Daily].gameObject.SetActive(missionDailyObj.ExistRewardMission());
			rewardMark[(int)eMissionType.Normal].gameObject.SetActive(missionAchieveObj.ExistRewardMission());
		}

		/// <summary>
		/// Updates only the reward marks. The tab and the open panel stay as they are.
		/// </summary>
		public void Refresh()
		{
			SetNewMark();
		}

		public void OnBtnMissionType(int _missionType)
		{
			// Tapping the tab that is already selected returns early, so no sound plays and
			// nothing is rebuilt.
			if (selectMissionType == _missionType)
				return;
			
			BF_Sound.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tab);

			selectMissionType = _missionType;
			SetData();
		}

		public void OnBtnClose()
		{
			FlowNavigationHelper.Pop(this);
		}

	}
}

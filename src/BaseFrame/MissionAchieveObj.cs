/*
 * Controls the achievement tab: it owns the tab slot units and the mission list of the selected
 * tab, and its AchieveMissionObj ui builds the rows. InSceneInit builds the tab slots once and
 * then, through threadManager.NowThread, selects tab 1. Selecting a tab reloads that tab's
 * missions, hides any reward unit keyed by them, rebuilds the cells and refreshes every tab. ui
 * must be assigned before the tab builders or a tab selection run.
 */
using DG.Tweening;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DorteTor.UI;
using UniRx;

namespace BaseFrame
{
	public class MissionAchieveObj : GameMessenger.IReceiver
	{
		public class RefreshAllMessage : GameMessenger.MessageBase { }

		public AchieveMissionObj ui;

		/// <summary>
		/// Tab numbers start at 1, so -1 matches no tab until OnSelectFromTabSlot runs.
		/// </summary>
		public int nowTabIndex = -1;
		/// <summary> 탭 32개 목록 (32개로 페이지가 넘어가지 않을 가능성이 높아서 tabPageObj, tabPageView 안쓸수도 있음) </summary>
		public List<AchieveMissionTabListUnit> tabList = new List<AchieveMissionTabListUnit>();
		/// <summary> 현재 여부 표시된 리스트</summary>
		public List<MissionDataInfo> achieveMissionDataList;

		public MissionAchieveObj()
		{
			achieveMissionDataList = new List<MissionDataInfo>();
			
			RegisterMessageHandler();
		}
		
		~MissionAchieveObj()
		{
			UnregisterMessageHandler();
		}

		private void RegisterMessageHandler()
		{
		}

		private void UnregisterMessageHandler()
		{
		}

		public void InitLocalData()
		{
			tabList.Clear();
			achieveMissionDataList.Clear();
			achieveMissionDataList = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfolistForAchieve(1);
		}

		public void InSceneInit()
		{
			// Builds the slots only once; InitLocalData empties tabList, which forces a rebuild on
			// the next entry.
			if (tabList.Count == 0)
			{
				CreateCellTabList(BF_Singleton<BF_DataManager>.Instance.missionData.GetRepeatInfoCountForAchieve());
			}

			BF_Singleton_MonoBehaviour<BF_App>.Instance.threadManager.NowThread(delegate () { OnSelectFromTabSlot(1); });
		}
		
		// 상단 탭 목록(32개)
		public void CreateCellTabList(int _creatCount)
		{
			// When only one slot exists, one copy of the reference object is made first; the
			// difference between the wanted count and the current count is then added.
			if (ui.scrollTabObj.ReferenceCount() == 1)
			{
				ui.scrollTabObj.Copy(ui.scrollTabObj.ReferenceGameObject());
			}
			ui.scrollTabObj.CopyOthersAdd(_creatCount - ui.scrollTabObj.ReferenceCount());
			
			tabList = ui.scrollTabObj.GetSlots(false);
			for (int i = 0; i < _creatCount; i++)
			{
				// Slot i gets tab number i + 1, the same 1-based number passed to
				// GetMissionDataInfolistForAchieve.
				tabList[i].Init(this, i + 1, i + 1);
			}
		}

		/// <summary>
		/// Builds the slots as CreateCellTabList does, but keeps only those whose
		/// ExistRewardMission is true and renumbers them from 1 in that order. ExistRewardMission
		/// reads the repeatInfo each slot got from its last Init.
		/// </summary>
		public void ChestCreateCellTabList(int _creatCount)
		{
			List<AchieveMissionTabListUnit> list = new List<AchieveMissionTabListUnit>();
			
			ui.scrollTabObj.Copy(ui.scrollTabObj.ReferenceGameObject());
			ui.scrollTabObj.CopyOthersAdd(_creatCount - ui.scrollTabObj.ReferenceCount());
			
			tabList = ui.scrollTabObj.GetSlots(false);
			
			for (int i = 0; i < _creatCount; i++)
			{
				if (tabList[i].ExistRewardMission())
				{
					list.Add(tabList[i]);
				}
			}

			tabList.Clear();
			tabList.AddRange(list.ToArray());

			for (int i = 0; i < tabList.Count; i++)
			{
				tabList[i].Init(this, i + 1, i + 1);
			}
		}

		// 상단 탭 목록 설정 부분
		public void OnSelectFromTabSlot(int _tabIndex)
		{
			nowTabIndex = _tabIndex;

			achieveMissionDataList.Clear();
			achieveMissionDataList = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfolistForAchieve(_tabIndex);
			int achieveMissionDataList_1 = achieveMissionDataList.Count;
			for (int i = 0; i < achieveMissionDataList_1; i++)
			{
				DailyCompleteRewardListUnit dailyCompleteRewardListUnit = null;
				// Reward units are keyed by mission index, and those belonging to the new tab's
				// missions are hidden before the cells are rebuilt.
				if (ui.rewardByAchieveQuestDic.TryGetValue(achieveMissionDataList[i].missionIndex, out dailyCompleteRewardListUnit))
				{
					dailyCompleteRewardListUnit.SetActive(false);
				}
			}

			ui.CreateCellList();

			// Each tab compares itself with the new nowTabIndex and rechecks its reward mark.
			for (int i = 0; i < tabList.Count; i++)
			{
				tabList[i].Refresh();
			}
		}
	}
}

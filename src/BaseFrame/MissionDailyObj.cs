/*
 * Controls daily missions: it holds the daily group table list, builds the rows through its
 * DailyMissionObj ui and tracks which groups are fully done. Completion is kept in local saves
 * under a per-group key. Because of that key, a group's completion line and reward popup fire once
 * until ResetCompleteAll clears the flags. Refresh checks every group in list order.
 */
using DG.Tweening;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using System.Collections.Generic;
using UnityEngine;
using DorteTor.UI;
using UniRx;

namespace BaseFrame
{
	public class MissionDailyObj : GameMessenger.IReceiver
	{
		public class RefreshAllMessage : GameMessenger.MessageBase { }

		/// <summary>
		/// 미션 UI Class
		/// </summary>
		public DailyMissionObj ui;

		private List<tb_DailyMission_Group> tbDailyMission_Group_List;

		/// <summary>
		/// Format of the per-group save key; {0} receives the GroupId.
		/// </summary>
		private string allReward = "{0}_Complete";

		public MissionDailyObj()
		{
			// 일일 미션 초기 셋팅
			tbDailyMission_Group_List = new List<tb_DailyMission_Group>();
			tbDailyMission_Group_List = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDailyGroupList();

			RegisterMessageHandler();
		}

		~MissionDailyObj()
		{
			UnregisterMessageHandler();
		}

		private void RegisterMessageHandler()
		{
		}

		private void UnregisterMessageHandler()
		{
		}

		// 일일 미션 초기화
		public void InitLocalData()
		{
			tbDailyMission_Group_List.Clear();
			tbDailyMission_Group_List = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDailyGroupList();
		}

		// 씬 진입시 최초 1회 호출
		public void InSceneInit()
		{
			ui.CreateCellList();
		}

		// 일일미션 그룹(3개 그룹을 해제하면 다음 그룹으로 넘어가는 형식) Id
		public int NowGroupId()
		{
			return BF_Singleton<BF_DataManager>.Instance.missionData.NowDailyMission_Group_Tb_Data().GroupId;
		}


		public void Refresh()
		{
			OnCalcCompleteAll();
		}

		public void OnCalcCompleteAll()
		{
			for (int i = 0; i < tbDailyMission_Group_List.Count; i++)
			{
				OnCalcCompleteGroup(i);
			}
		}

		/// <summary>
		/// _arrIndex is the 0-based position in the group list. Missions are fetched for group
		/// number _arrIndex + 1, and ui.completeLine uses the same 0-based index.
		/// </summary>
		public void OnCalcCompleteGroup(int _arrIndex)
		{
			string completeAllValue = string.Format(allReward, tbDailyMission_Group_List[_arrIndex].GroupId);

			// A group already flagged is skipped, so its popup is pushed at most once while the
			// flag stays set.
			if (!BF_Singleton<BF_LocalSaveManager>.Instance.ValueBool(completeAllValue))
			{
				List<MissionDataInfo> missionDataInfoList = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfoListFromGroup(_arrIndex + 1);

				int completeCount = 0;	// 해당 그룹에 속한 미션중 보상받을 수 있는 미션(Ready는 보상 못받는)
				for (int i = 0; i < missionDataInfoList.Count; i++)
				{
					if (missionDataInfoList[i].missionStatus == eMissionStatus.Reward || missionDataInfoList[i].missionStatus == eMissionStatus.Complete)
					{
						completeCount++;
					}
				}

				// Every mission must be Reward or Complete, and an empty group also matches
				// because 0 equals 0. The flag is saved first, then the line is shown and scaled
				// to full width over half a second, and the reward popup is pushed.
				if (missionDataInfoList.Count == completeCount)
				{
					BF_Singleton<BF_LocalSaveManager>.Instance.SaveValueBool(completeAllValue, true);

					ui.completeLine[_arrIndex].SetActive(true);
					ui.completeLine[_arrIndex].transform.DOScaleX(1, 0.5f);

					FlowNavigationHelper.PushPopup(ePopupUi.Popup_DailyCompleteReward);
				}
			}
		}

		public void InvalidateRewardButton()
		{
			GameMessenger.Instance.Send<MissionDailyObj.RefreshAllMessage>();
		}

		/// <summary>
		/// Collapses each completion line to zero width and clears the matching group's flag.
		/// Groups are indexed by line index, so there must be at least as many groups as lines.
		/// </summary>
		public void ResetCompleteAll()
		{
			for (int i = 0; i < ui.completeLine.Length; i++)
			{
				ui.completeLine[i].transform.localScale = new Vector3(0f, 1f, 1f);
				string completeAllValue = string.Format(allReward, tbDailyMission_Group_List[i].GroupId);
				BF_Singleton<BF_LocalSaveManager>.Instance.SaveValueBool(completeAllValue, false);
			}
		}
	}
}

/*
 * Builds the reward slots for the highest daily mission group that is fully done. Show destroys
 * the slots kept in _slots from any earlier showing, gets that group's missions from
 * GetCompleteGroupMissions, and adds one slot for each reward of each mission's tb_MissionDaily
 * row.
 */
using System.Collections.Generic;
using UnityEngine;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Model;

namespace DorteTor
{
	/// <summary>
	/// Shown when every daily mission of a group is done: the rewards of that group's missions,
	/// one slot each. The group is the last one whose missions are all done.
	/// </summary>
	public class Popup_DailyCompleteReward : PopupViewController
	{
		[SerializeField] private GameObject _content;
		[SerializeField] private GameObject _slotPrefeb;

		private readonly List<GameObject> _slots = new List<GameObject>();

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Pop_Reward);

			_slotPrefeb.SetActive(false);
			foreach (GameObject slot in _slots)
				Destroy(slot);
			_slots.Clear();

			foreach (MissionDataInfo info in GetCompleteGroupMissions())
			{
				tb_MissionDaily tbMissionDaily = TableData.Instance.GetMissionDaily(info.missionIndex);
				if (tbMissionDaily == null)
					continue;

				// Stops at the shorter of RewardIndex and RewardCount: with 3 indexes and 2
				// counts, only slots 0 and 1 are made.
				for (int i = 0; i < tbMissionDaily.RewardIndex.Length && i < tbMissionDaily.RewardCount.Length; i++)
				{
					GameObject slot = Instantiate(_slotPrefeb, _content.transform);
					slot.GetComponent<DailyCompleteRewardListUnit>().SetData(i, tbMissionDaily);
					_slots.Add(slot);
				}
			}
		}

		public void OnBtnOk()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			FlowNavigationHelper.Pop(this);
		}

		private static List<MissionDataInfo> GetCompleteGroupMissions()
		{
			MissionData missionData = BF_Singleton<BF_DataManager>.Instance.missionData;
			List<MissionDataInfo> shownList = missionData.tempMissionDataList;
			List<MissionDataInfo> complete = new List<MissionDataInfo>();

			int groupCount = missionData.GetMissionDailyGroupList().Count;
			// Walks from the highest group number down to 1, so the highest group whose missions
			// are all Reward or Complete wins. A group with no missions is skipped, and if no
			// group qualifies, the list stays empty and no slot is made.
			for (int group = groupCount; 1 <= group; group--)
			{
				List<MissionDataInfo> missions = missionData.GetMissionDataInfoListFromGroup(group);
				if (0 < missions.Count && missions.TrueForAll(x => x.missionStatus == eMissionStatus.Reward || x.missionStatus == eMissionStatus.Complete))
				{
					complete = missions;
					break;
				}
			}

			// Puts the reference read at the start back into tempMissionDataList, so the field
			// ends as it began whatever the group lookups did to it.
			missionData.tempMissionDataList = shownList;
			return complete;
		}
	}
}

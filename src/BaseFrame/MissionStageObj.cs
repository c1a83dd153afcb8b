using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;
using DorteTor.Model;

namespace BaseFrame
{
	/// <summary>
	/// The story tab of the mission popup: a tab for each stage that has missions and the list of
	/// the chosen stage's missions (cells read missionData.tempMissionDataList).
	/// </summary>
	public class MissionStageObj : MonoBehaviour
	{
		[SerializeField] private LoopVerticalScrollRect scrollMission;
		[SerializeField] private GameObject tabContent;
		[SerializeField] private GameObject tabPrefeb;

		[HideInInspector] public int nowTabStageIndex;

		private readonly List<StageMissionTabListUnit> tabList = new List<StageMissionTabListUnit>();

		public void Init(Popup_Mission _popup)
		{
			nowTabStageIndex = _popup.selectStageMissionTabIndex;
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void ShowMission()
		{
			SetActive(true);
			CreateTabList();

			tb_Stage selectStage = null;
			foreach (StageMissionTabListUnit tab in tabList)
			{
				if (tab.tbStage.Index == nowTabStageIndex || selectStage == null)
					selectStage = tab.tbStage;
			}

			if (selectStage != null)
				OnSelectFromTabSlot(selectStage);
		}

		/// <summary>
		/// The list getters overwrite tempMissionDataList, which the shown cells read, so it is put
		/// back afterwards.
		/// </summary>
		public bool ExistRewardMission()
		{
			MissionData missionData = BF_Singleton<BF_DataManager>.Instance.missionData;
			List<MissionDataInfo> shownList = missionData.tempMissionDataList;
			bool exist = false;
			foreach (tb_Stage stage in StagesWithMission())
			{
				if (missionData.GetMissionDataInfolistForStage(stage.Index).Exists(x => x.missionStatus == eMissionStatus.Reward))
				{
					exist = true;
					break;
				}
			}
			missionData.tempMissionDataList = shownList;
			return exist;
		}

		public void OnSelectFromTabSlot(tb_Stage _tbStage)
		{
			nowTabStageIndex = _tbStage.Index;

			// The tabs read their own stage's list, so they are refreshed before the chosen list
			// is left in tempMissionDataList for the cells.
			foreach (StageMissionTabListUnit tab in tabList)
				tab.Refresh();

			scrollMission.totalCount = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfolistForStage(_tbStage.Index).Count;
			scrollMission.RefillCells();
		}

		private void CreateTabList()
		{
			tabPrefeb.SetActive(false);
			foreach (StageMissionTabListUnit tab in tabList)
				Destroy(tab.gameObject);
			tabList.Clear();

			int count = 0;
			foreach (tb_Stage stage in StagesWithMission())
			{
				GameObject go = Instantiate(tabPrefeb, tabContent.transform);
				go.SetActive(true);
				StageMissionTabListUnit tab = go.GetComponent<StageMissionTabListUnit>();
				tabList.Add(tab);
				tab.Init(this, stage, count++);
			}
		}

		private static IEnumerable<tb_Stage> StagesWithMission()
		{
			MissionData missionData = BF_Singleton<BF_DataManager>.Instance.missionData;
			foreach (tb_Stage stage in TableData.Instance.GetStageToList())
			{
				if (0 < missionData.GetMissionDataInfolistForStage(stage.Index).Count)
					yield return stage;
			}
		}
	}
}

using System.Collections.Generic;
using UnityEngine;
using BaseFrame;

namespace DorteTor.UI
{
	/// <summary>
	/// The view of the daily tab: a row for each daily mission, group by group, and the line drawn
	/// through a group once all its missions are done. It owns its MissionDailyObj, which reaches
	/// it through ui.
	/// </summary>
	public class DailyMissionObj : MonoBehaviour
	{
		public GameObject[] completeLine;
		[SerializeField] private GameObject content;
		[SerializeField] private GameObject slotPrefeb;

		private readonly List<DailyMissionListUnit> unitList = new List<DailyMissionListUnit>();
		private Popup_Mission popup;

		public MissionDailyObj missionObj { get; private set; }

		private void Awake()
		{
			missionObj = new MissionDailyObj();
			missionObj.ui = this;
		}

		private void OnEnable()
		{
			GameMessenger.Instance.Register<MissionDailyObj.RefreshAllMessage>(this, _ => Refresh());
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
			return BF_Singleton<BF_DataManager>.Instance.missionData.ExistRewardMission(eMissionType.Daily);
		}

		public void CreateCellList()
		{
			slotPrefeb.SetActive(false);
			foreach (DailyMissionListUnit unit in unitList)
				Destroy(unit.gameObject);
			unitList.Clear();

			var missionData = BF_Singleton<BF_DataManager>.Instance.missionData;
			int count = 0;
			int groupCount = missionData.GetMissionDailyGroupList().Count;
			for (int group = 1; group <= groupCount; group++)
			{
				foreach (MissionDataInfo info in missionData.GetMissionDataInfoListFromGroup(group))
				{
					GameObject go = Instantiate(slotPrefeb, content.transform);
					go.SetActive(true);
					DailyMissionListUnit unit = go.GetComponent<DailyMissionListUnit>();
					unit.Init(missionObj, info, count++);
					unitList.Add(unit);
				}
			}
		}

		/// <summary>
		/// Redraws the rows and the popup's reward marks after a claim.
		/// </summary>
		public void Refresh()
		{
			foreach (DailyMissionListUnit unit in unitList)
				unit.Refresh();

			if (popup != null)
				popup.Refresh();
		}
	}
}

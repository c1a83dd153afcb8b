/*
 * Fills the detail view from the "mission_data" MissionDataInfo: its text, progress, reward slots,
 * status objects and story buttons. Accepting, claiming and giving up each go through a server
 * service when connected, or change local mission data otherwise. A reward claim hides
 * missionInfoObj and opens the reward notify popup with OnCompleteRewardReceiveNotify as its
 * callback. That callback may open the contents guide before NextProgress. nowMissionDataInfo and
 * isSuddenMissionRewardComplete carry the mission's state between these steps.
 */
using System;
using BaseFrame;
using DG.Tweening;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;


namespace BaseFrame
{
	/// <summary>
	/// Detail popup for Story and Sudden missions. From here a mission is accepted, postponed,
	/// given up or claimed, and its story is replayed. m_didOk is run in Hide whichever way the
	/// popup closes, except after a reward claim, where NextProgress runs it.
	/// </summary>
	public class Popup_MissionStageInfo : PopupViewController
	{
		/// <summary>
		/// The caller's "did_ok" callback. Hide clears it after running it, so it fires at most
		/// once per Show.
		/// </summary>
		Action m_didOk;

		/// <summary>
		/// Its active state tells Hide and IsCloseableAsBackKey whether a reward claim has started.
		/// Both reward paths deactivate it.
		/// </summary>
		[SerializeField] GameObject missionInfoObj;

		/// <summary>
		/// Indexed by eMissionStatus value: slot i stands for the status whose int value is i.
		/// </summary>
		[SerializeField] private GameObject[] statusObjs;
		[SerializeField] private GameObject statusSuddenProgressObjs;
		

		[SerializeField] GameObject storyBtnParent;
		[SerializeField] Button   btnStartStory;
		[SerializeField] Button   btnEndStory;
		[SerializeField] Button[] btnReward;
		[SerializeField] AtlasImage[] rewardIcon;
		[SerializeField] RawImage[] rewardBg;
		[SerializeField] Text[] txtRewardCount;

		private string missionTitle;
		private string missionName;
		private string missionInfo;
		private MissionDataInfo nowMissionDataInfo;
		/// <summary>
		/// Is false while Show is filling the view and after Hide, so OnBtnRewardItemInfo ignores
		/// taps at those times.
		/// </summary>
		bool isShowComplete = false;
		/// <summary>
		/// Set when a claimed reward belongs to a Sudden mission. NextProgress reads it to choose
		/// between running did_ok directly and the stage story check.
		/// </summary>
		bool isSuddenMissionRewardComplete = false;

		void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
			InitInternalTexture();
		}



		/// <summary>
		/// The back key closes the popup only for Progress or Complete missions, and only while the
		/// info panel is still shown, not once a claim has begun. Show must already have set
		/// nowMissionDataInfo.
		/// </summary>
		public override bool IsCloseableAsBackKey ()
		{
			bool isProgress = nowMissionDataInfo.missionStatus == eMissionStatus.Progress || 
			                  nowMissionDataInfo.missionStatus == eMissionStatus.Complete;
			return isProgress && missionInfoObj.activeSelf;
		}

		public override void Show(Parameters parameters)
		{
			isShowComplete = false;
			
			base.Show(parameters);
		
			// Turns the panel back on in case an earlier claim hid it, so that Hide runs did_ok
			// for this showing.
			missionInfoObj.SetActive(true);
			
			m_didOk = parameters.GetValue<Action>("did_ok");
			nowMissionDataInfo = parameters.GetValue<MissionDataInfo>("mission_data");

			// Story and Sudden missions take their text from different tables. In both cases the
			// name is built by missionData from the table name and this mission's data.
			if (nowMissionDataInfo.missionType == (int) eMissionType.Sudden)
			{
				var suddenMissionTb = TableData.Instance.GetMissionSudden(nowMissionDataInfo.missionIndex);
				missionTitle = suddenMissionTb.GetTitle();
				missionName = BF_DataManager.Instance.missionData.GetMissionName(suddenMissionTb.GetName(),nowMissionDataInfo);
				missionInfo = suddenMissionTb.GetInfo();
			}
			else if (nowMissionDataInfo.missionType == (int) eMissionType.Story)
			{
				var missionstageTb = TableData.Instance.GetMissionStage(nowMissionDataInfo.missionIndex);

				missionTitle = missionstageTb.GetTitle();
				missionName = BF_DataManager.Instance.missionData.GetMissionName(missionstageTb.GetName(),nowMissionDataInfo);
				missionInfo = missionstageTb.GetInfo();
			}

			Labels["Text_Title"].text = missionTitle;
			Labels["Text_Name"].text = missionName;
			Labels["Text_Info"].text = missionInfo;
			// For example, nowCount 3 and target_count 10 show "(3 / 10)".
			Labels["Text_Progress"].text = $"({nowMissionDataInfo.nowCount} / {nowMissionDataInfo.target_count})";
			Textures["Icon_Image"].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.MissionStageInfo, nowMissionDataInfo.missionStageInfoImageId);


			// Every slot is hidden first so that slots left from a mission with more rewards do
			// not stay visible. The loop runs over rewardIcon.Length but indexes btnReward, so the
			// two arrays go together.
			for (int i = 0; i < rewardIcon.Length; i++)
			{
				btnReward[i].gameObject.SetActive(false);
			}

			// Reward i fills slot i, and rewardCount must run parallel to rewardIndex. Partner
			// items use the partner item table and atlas, other rewards the item table and atlas,
			// and each background is chosen by the item's rarity.
			for (int i = 0; i < nowMissionDataInfo.rewardIndex.Length; i++)
			{

				btnReward[i].gameObject.SetActive(true);
				rewardIcon[i].gameObject.SetActive(true);
				
				if(ResourceHelper.IsPartnerItemFromIndex(nowMissionDataInfo.rewardIndex[i]))
				{
					var item = tb_PartnerItem.Manager.GetItemByIndex(nowMissionDataInfo.rewardIndex[i]);
					
					rewardBg[i].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, item.Rarity);
					rewardIcon[i].atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
					rewardIcon[i].spriteName = ResourceHelper.PartnerItemSpriteName(nowMissionDataInfo.rewardIndex[i]);
				}
				else
				{
					var item = tb_Item.Manager.GetItemByIndex(nowMissionDataInfo.rewardIndex[i]);
					
					rewardBg[i].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, item.Rarity);
					rewardIcon[i].atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
					rewardIcon[i].spriteName = ResourceHelper.ItemSpriteName(nowMissionDataInfo.rewardIndex[i]);
				}
				
				txtRewardCount[i].text = $"{nowMissionDataInfo.rewardCount[i]}";
			}


			// Shows only the status object whose index equals the mission status cast to int.
			for (int i = 0; i < statusObjs.Length; i++)
			{
				if (nowMissionDataInfo.missionStatus == (eMissionStatus)i)
				{
					statusObjs[i].SetActive(true);
				}
				else
				{
					statusObjs[i].SetActive(false);
				}
			}


			// A Sudden mission in progress shows statusSuddenProgressObjs in place of the usual
			// progress object.
			if (nowMissionDataInfo.missionStatus == eMissionStatus.Progress)
			{
				bool isSuddenMission = nowMissionDataInfo.missionType == (int) eMissionType.Sudden;

				statusObjs[(int) eMissionStatus.Progress].SetActive(!isSuddenMission);
				statusSuddenProgressObjs.SetActive(isSuddenMission);
			}
			else
			{
				statusSuddenProgressObjs.SetActive(false);
			}


			// The story buttons are hidden by default and shown only for Story or Sudden missions
			// that are in progress or complete. In progress, the end story button is visible but
			// cannot be pressed.
			storyBtnParent.SetActive(false);
			btnStartStory.gameObject.SetActive(false);
			btnEndStory.gameObject.SetActive(false);

			switch ((eMissionType) nowMissionDataInfo.missionType)
			{
				
				case eMissionType.Story:
				case eMissionType.Sudden:

					if (nowMissionDataInfo.missionStatus == eMissionStatus.Complete)
					{
						storyBtnParent.SetActive(true);
						btnStartStory.gameObject.SetActive(true);
						btnEndStory.gameObject.SetActive(true);

						btnStartStory.interactable = true;
						btnEndStory.interactable = true;
					}
					else if (nowMissionDataInfo.missionStatus == eMissionStatus.Progress)
					{
						storyBtnParent.SetActive(true);
						btnStartStory.gameObject.SetActive(true);
						btnEndStory.gameObject.SetActive(true);

						btnStartStory.interactable = true;
						btnEndStory.interactable = false;
					}

					break;
			}

			isShowComplete = true;
		}


		/// <summary>
		/// The int comes from the button. Start replays with the Wait start type and Finish with
		/// Reward; any other value does nothing.
		/// </summary>
		public void OnBtnReplayMissionStory(int _storyType)
		{
			switch (_storyType)
			{
				case (int) eMissionStageStoryType.StartMissionStageStory:
					BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.ReplayMissionStageStory(nowMissionDataInfo, eStageMissionStoryStartType.Wait);
					break;

				case (int) eMissionStageStoryType.FinishMissionStageStory:
					BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.ReplayMissionStageStory(nowMissionDataInfo, eStageMissionStoryStartType.Reward);
					break;
			}
		}

		public void OnBtnOk(int _startType)
		{
			switch ((eButtonMissionStageStartType)_startType)
			{
				
				// mission progress start
				// 미션 받기
				case eButtonMissionStageStartType.Start:

					// The server is used only when it is connected and the local mission data flag
					// is off. Otherwise the status is set locally and the popup closes at once, in
					// the same order as CallBackServerMissionAccept: pop first, then the tutorial
					// check.
					if (BF_App.Instance.IsConnectServer() && !BF_App.Instance.CheatUseLocalMissionData)
					{
						var accept = MissionAcceptService.Spawn();
						accept.Context.mission_idx = nowMissionDataInfo.missionIndex;

						accept.Request().OnSuccess((res) =>
						{
							CallBackServerMissionAccept(res);
						});
					}
					else
					{
						BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.SetNowStageMissionStatusForOffLine(eMissionStatus.Progress);
						FlowNavigationHelper.Pop(this);
						CheckPredatorRadarMission();
					}
					break;

				// progress
				// 다음에 하기
				case eButtonMissionStageStartType.Later:
					// The info panel is still active here, so this pop makes Hide run did_ok.
					FlowNavigationHelper.Pop(this);
					break;
				
				// mission complete to reward!!
				// 미션 보상받기!
				case eButtonMissionStageStartType.Reward:

					if (BF_App.Instance.IsConnectServer() && !BF_App.Instance.CheatUseLocalMissionData)
					{
						var reward = MissionRewardService.Spawn();
						reward.Context.mission_idx = nowMissionDataInfo.missionIndex;

						reward.Request().OnSuccess((res) =>
						{
							CallBackServerMissionReward(res);
						});	
					}
					else
					{
						// Turning the panel off keeps Hide from running did_ok. The notify popup's
						// own did_ok, OnCompleteRewardReceiveNotify, continues the flow when it
						// closes.
						BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.SetNowStageMissionStatusForOffLine(eMissionStatus.Complete);
						isSuddenMissionRewardComplete = nowMissionDataInfo.missionType == (int) eMissionType.Sudden;
						missionInfoObj.SetActive(false);
						
						Parameters parameters = FlowNavigationHelper.SpawnParam();
						parameters["did_ok"] = (Action)OnCompleteRewardReceiveNotify;
						
						FlowNavigationHelper.PushPopup(ePopupUi.Popup_MissionRewardReceiveNotify, parameters);
					}
					break;
			}
		}

		public void OnBtnGiveUp()
		{
			BF_Sound.Instance.PlayUiButtonSound();

			// Only the connection is checked here, so the local mission data flag has no effect on
			// giving up.
			if (BF_App.Instance.IsConnectServer())
			{
				var giveup = MissionGiveupService.Spawn();
				giveup.Context.mission_idx = nowMissionDataInfo.missionIndex;

				giveup.Request().OnSuccess((res) =>
				{
					CallBackServerMissionGiveup(res);
				});	
			}
			else
			{
				SuccessGiveUp();
			}
		}



		private void CheckPredatorRadarMission()
		{
			// Moves the predator radar tutorial to its SelectMission step when the accepted
			// mission is that tutorial's mission.
			if (nowMissionDataInfo.missionIndex == TutorialManager.Instance.PREDATOR_RADAR_MISSION_INDEX)
			{
				TutorialManager.Instance.SetTutorialPredatorRadar((int)eTutorialState.SelectMission);
			}
		}


		private void CallBackServerMissionAccept(MissionAcceptService.ResponseContext res)
		{
			// The accepted mission returned by the server replaces the local entry before the
			// popup closes.
			BF_DataManager.Instance.missionData.SetMissionDataInfo(res.mission);

			FlowNavigationHelper.Pop(this);
			CheckPredatorRadarMission();
		}

		private void CallBackServerMissionReward(MissionRewardService.ResponseContext res)
		{
			// The panel is hidden first, so the later pop in OnCompleteRewardReceiveNotify does
			// not run m_didOk through Hide. A Sudden mission is removed from the mission data,
			// while any other mission is updated.
			missionInfoObj.SetActive(false);

			isSuddenMissionRewardComplete = res.mission.type == (int) eMissionType.Sudden;
			if (isSuddenMissionRewardComplete)
			{
				BF_DataManager.Instance.missionData.RemoveMissionDataInfo(res.mission.mission_idx);
			}
			else
			{
				BF_DataManager.Instance.missionData.SetMissionDataInfo(res.mission);
				// The stage's next mission, so that NextProgress and the story check know it.
				if (res.next_mission != null)
					BF_DataManager.Instance.missionData.SetMissionDataInfo(res.next_mission);
			}
			
			// The notify popup receives the reward lists and runs OnCompleteRewardReceiveNotify
			// when it is dismissed.
			BF_PopupManager.PopupMissionRewardReceiveNotify(res.player, res.reward_currencies, res.reward_items, res.reward_partner_invens, res.reward_gifts, res.reward_exp, res.reward_supply_boxes, OnCompleteRewardReceiveNotify);

		}

		// 마지막으로 체크해야하는 조건 처리
		public void OnCompleteRewardReceiveNotify()
		{
			// A positive unlockContentsType shows the contents guide first, and its did_ok runs
			// NextProgress. Otherwise NextProgress runs at once. Either way this popup is then
			// popped, and because its panel is already hidden, Hide does not run m_didOk a second
			// time.
			if(0 < BF_DataManager.Instance.unlockContentsType)
			{
				Parameters param = FlowNavigationHelper.SpawnParam();
				param["did_ok"] = (Action) NextProgress;

				FlowNavigationHelper.PushPopup(ePopupUi.Popup_ContentsOpenGuide, param);
			}
			else
			{
				NextProgress();
			}




			FlowNavigationHelper.Pop(this);
		}

		/// <summary>
		/// Next Progress
		/// 스페셜 보상 UI -> 스테이지 미션 보상 스토리
		/// </summary>
		private void NextProgress()
		{
			// Sudden rewards end by calling did_ok. Others first recompute the all-clear flag for
			// the stage played, then pass did_ok to the stage story check.
			if (isSuddenMissionRewardComplete)
			{
				m_didOk.CallSafe();
			}


			else
			{
				// Recomputed for the player's current stage index before the story check reads it.
				BF_DataManager.Instance.missionData.isAllClearStageMission =
					BF_DataManager.Instance.missionData.IsAllClearStageMission(BF_DataManager.Instance.playerData.GetTbStage().Index);
				BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.CheckStageMissionStory(m_didOk);
			}


		}

		/// <summary>
		/// SuccessGiveUp removes the mission and closes the popup. The mission the server returns
		/// is stored only afterwards, so the removal does not undo it.
		/// </summary>
		private void CallBackServerMissionGiveup(MissionGiveupService.ResponseContext res)
		{
			SuccessGiveUp();
			// The server offers the mission again; the stage shows it at its next entry.
			BF_DataManager.Instance.missionData.SetMissionDataInfo(res.mission);
		}

		/// <summary>
		/// The in-game stage mission button is refreshed after the removal so that it reflects the
		/// missing mission. The pop then runs did_ok through Hide because the panel is still
		/// active.
		/// </summary>
		void SuccessGiveUp()
		{
			BF_DataManager.Instance.missionData.RemoveMissionDataInfo(nowMissionDataInfo.missionIndex);

			FF_InGame_Ui inGameUI = FlowNavigationHelper.GetPageViewController<FF_InGame_Ui>(ePageUi.InGame_Ui);
			inGameUI.SetBtnStageMissionInfo();

			FlowNavigationHelper.Pop(this);
		}

		
		public void OnBtnClose()
		{
			FlowNavigationHelper.Pop(this);
		}

		public override void Hide()
		{
			// After a reward claim the info panel is hidden, and NextProgress runs m_didOk instead.
			if (missionInfoObj.activeSelf)
			{
				m_didOk.CallSafe();
				m_didOk = null;
			}
			// Cleared so that reward taps are ignored once the popup is hidden.
			isShowComplete = false;

			base.Hide();
		}


		/// <summary>
		/// 미션 보상 정보 보기
		/// </summary>
		public void OnBtnRewardItemInfo(int _arrIndex)
		{
			// _arrIndex is the slot number, which indexes rewardIndex and rewardCount in the same
			// way as in Show.
			if(isShowComplete == false)
				return;
			
			var cell = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo, null);
			cell.OpenGainItem(nowMissionDataInfo.rewardIndex[_arrIndex], nowMissionDataInfo.rewardCount[_arrIndex], eCommonItemInfo_ButtonType.Normal);
		}

	}
}

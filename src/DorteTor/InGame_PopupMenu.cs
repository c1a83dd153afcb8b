/*
 * In-game menu popup. Show chooses whether the stage-map or master-cup button appears from the
 * current in-game type, and sets the new-content marks from several view models. Most navigation
 * handlers pop this popup, stop in-game sound and play a click, then push a page, open another
 * screen or change scene. Hide plays the sea ripple effect and sets Time.timeScale back to 1.
 * Option hides the menu while the settings popup is open and passes SetActive as did_ok so the
 * menu comes back afterwards.
 */
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace DorteTor
{
    public class InGame_PopupMenu : PopupViewController
    {
		[SerializeField] private Button btnSelectMap;
		[SerializeField] private Button btnMasterCup;

		[SerializeField] private GameObject _stageTierLockNewMark;

		[SerializeField] private GameObject _invenNewMark;
		[SerializeField] private GameObject _partnerNewMark;
		[SerializeField] private GameObject _collectionNewMark;
		[SerializeField] private GameObject _fishTankNewMark;

		private BaseFrame.FF_InGame_Ui inGameUi = null;

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            inGameUi = parameters.GetValueOrDefault<BaseFrame.FF_InGame_Ui>("ingame_ui", null, true);
            // Both buttons start hidden, so only the branch for the current type shows one; any
            // other type shows neither.
            btnSelectMap.gameObject.SetActive(false);
			btnMasterCup.gameObject.SetActive(false);
			gameObject.SetActive(true);

            if (BaseFrame.BF_Singleton<BaseFrame.BF_DataManager>.Instance.inGameType == BaseFrame.BF_Enum.eInGameType.Stage)
            {
                btnSelectMap.gameObject.SetActive(true);
				
				// The tier-lock mark is set only in the stage branch and cleared in the master-cup
				// branch.
				_stageTierLockNewMark.SetActive(GameIoc.PlayerViewModel.stageTierLock.Value);
			}
            else if (BaseFrame.BF_Singleton<BaseFrame.BF_DataManager>.Instance.inGameType == BaseFrame.BF_Enum.eInGameType.MasterCup)
            {
				_stageTierLockNewMark.SetActive(false);
				btnMasterCup.gameObject.SetActive(true);
            }
			SetNewIcons();
		}

		void SetNewIcons()
		{
			// Each mark is on only when its view model reports something new, for example a
			// collection reward count above 0.
			bool state = false;

			state = GameIoc.PlayerViewModel.FishCollectionRewardCount.Value > 0;
			_collectionNewMark.SetActive(state);

			FishTankViewModel fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
			state = fishTankViewModel.IsExistMaxGrowthFishForFishTank();
			_fishTankNewMark.SetActive(state);

			state = GameIoc.InventoryViewModel.IsExistNewHaveItem();
			_invenNewMark.SetActive(state);

			state = GameIoc.PartnerViewModel.CheckPartnerAllNewMark();
			_partnerNewMark.SetActive(state);
		}

		private void StopTime()
        {
            Time.timeScale = 0.0f;
        }

        public override void OnBackKey()
        {
            OnBtnContinue();
        }

        public void OnBtnContinue()
        {
            FlowNavigationHelper.Pop(this);
        }

        /// <summary>
        /// Sets the time scale to 1 whenever the menu is hidden, including pops from the navigation
        /// handlers.
        /// </summary>
        public override void Hide()
        {
            inGameUi.PlayEffectSeaRipple();
            Time.timeScale = 1.0f;
            base.Hide();
        }

        public void OnBtnLobby()
        {
            inGameUi.StopAllSound();
            BF_Sound.Instance.PlayUiButtonSound();

            // The menu is popped before StopGame, so Hide has already reset the time scale.
            FlowNavigationHelper.Pop(this);
            inGameUi.StopGame(true);
        }

        public void OnBtnStage()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            // Without a server connection the button does nothing and the menu stays open.
            if (BF_App.Instance.IsConnectServer())
            {
                StageSelectService service = StageSelectService.Spawn();
                service.Request(true).OnSuccess(CallBackServiceStageSelect);
            }
        }

        /// <summary>
        /// Stage data is updated from the response before leaving, and the lobby opens on its
        /// SelectMap sub page.
        /// </summary>
        void CallBackServiceStageSelect(StageSelectService.ResponseContext _res)
        {
            BF_DataManager.Instance.playerData.UpdateStageExtra(_res);

            FlowNavigationHelper.Pop(this);

            inGameUi.StopAllSound();

            Parameters parameters = FlowNavigationHelper.SpawnParam();
            // Tells the lobby scene which sub page to open.
            parameters["sub_page"] = ePageUi.SelectMap_Ui;
            FlowNavigationHelper.ChangeScene(eScene.Lobby, parameters);
        }

        public void OnBtnMasterCup()
        {
            FlowNavigationHelper.Pop(this);
            inGameUi.StopAllSound();

            BF_Sound.Instance.PlayUiButtonSound();

            Parameters parameters = FlowNavigationHelper.SpawnParam();
            parameters["sub_page"] = ePageUi.MasterCup_Ui;
            FlowNavigationHelper.ChangeScene(eScene.Lobby, parameters);
        }

        public void OnBtnInventory()
        {
            OnBtnContinue();
            inGameUi.StopAllSound();

            BF_Sound.Instance.PlayUiButtonSound();
            // Resets the inventory list type to 0 before the page opens.
            BF_DataManager.Instance.selectInventoryListType = 0;
            FlowNavigationHelper.PushPage(ePageUi.Inventory_Ui);
        }

        public void OnBtnShop()
        {
            OnBtnContinue();
            inGameUi.StopAllSound();

            BF_Sound.Instance.PlayUiButtonSound();
            Parameters param = FlowNavigationHelper.SpawnParam();
            // Marks the shop page as opened as a popup.
            param["IsPopup"] = true;
            FlowNavigationHelper.PushPage(ePageUi.Shop_Ui, param);
        }

        public void OnBtnPartner()
        {
            inGameUi.StopAllSound();
            BF_Sound.Instance.PlayUiButtonSound();
            OnBtnContinue();
            // Sound is stopped and the menu popped before the partner screen opens.
            inGameUi.GoPartner(false);
        }

        public void OnBtnFishBook()
        {
            OnBtnContinue();
            inGameUi.StopAllSound();

            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.PushPage(ePageUi.Collection_Ui);
        }

        public void OnBtnFishTank()
        {
            FlowNavigationHelper.Pop(this);
            inGameUi.StopAllSound();

            BF_Sound.Instance.PlayUiButtonSound();
            inGameUi.GoFishTank(false);
        }

        public void OnBtnOption()
        {
            Parameters parameters = FlowNavigationHelper.SpawnParam();
            parameters["ingame_ui"] = inGameUi;
            // When the settings popup finishes, SetActive brings this menu back.
            parameters["did_ok"] = new Action(SetActive);

            FlowNavigationHelper.PushPopup(ePopupUi.Popup_InGameSettingUi, parameters);
            // The menu is deactivated rather than popped, so it stays on the stack under the
            // settings popup.
            gameObject.SetActive(false);
        }

        void SetActive()
        {
            // Refreshes the rod's reel distance info before the menu reappears.
            inGameUi.rod.reelDistanceInfo.Refresh();
            gameObject.SetActive(true);
        }
	}
}

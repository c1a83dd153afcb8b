/*
 * Pause popup for a running game. Show pauses in-game sound and freezes time, and continue undoes
 * both and runs the did_ok callback. During a tutorial, time is frozen or restored only while no
 * tutorial chapter popup is open. Give up asks for confirmation first. In a tutorial it closes any
 * chapter popup, marks the chapter incomplete and pops. Otherwise, if the server is connected, it
 * ends the retry fishing on the server and then stops the game; with no connection it does
 * nothing.
 */
using BaseFrame;
using DorteTor.Service;
using System;
using UnityEngine;

namespace DorteTor
{
    public class InGame_PopupPause : BaseFrame.ViewController
    {
        private BaseFrame.FF_InGame_Ui inGameUi = null;
        private System.Action did = null;

        public override void OnBackKey()
        {
            // Ignored while the popup is hidden, for example while the option popup is over it.
            if (gameObject.activeSelf)
            {
                OnBtnContinue();
            }
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            inGameUi = parameters.GetValue<BaseFrame.FF_InGame_Ui>("ingame_ui", true);
            did = parameters.GetValueOrDefault<System.Action>("did_ok", null, true);

            inGameUi.CheckPauseInGameSound(true);

            gameObject.SetActive(true);

            // An open tutorial chapter popup leaves the time scale alone here.
            if (BF_Singleton_MonoBehaviour<BaseFrame.TutorialManager>.Instance.isTutorial)
            {
                BaseFrame.Popup_TutorialChapter popup = FlowNavigationHelper.GetPopupViewController<BaseFrame.Popup_TutorialChapter>(ePopupUi.Popup_TutorialChapter);
                if (popup == null)
                {
                    Time.timeScale = 0.0f;
                }
            }
            else
            {
                Time.timeScale = 0.0f;
            }
        }

        public void OnBtnGiveup()
        {
            string text = BF_Singleton<BF_Localization>.Instance.GetText("InGame_Popup_GiveUp", eTextCategory.InGame);
            // CallBackGiveUp runs only if the player confirms.
            BF_PopupManager.Open(ePopupType.ButtonType2, text, string.Empty, CallBackGiveUp);
        }

        void CallBackGiveUp()
        {
            if (BF_Singleton_MonoBehaviour<BaseFrame.TutorialManager>.Instance.isTutorial)
            {
                BaseFrame.Popup_TutorialChapter popup = FlowNavigationHelper.GetPopupViewController<BaseFrame.Popup_TutorialChapter>(ePopupUi.Popup_TutorialChapter);
                if (popup != null)
                {
                    FlowNavigationHelper.Pop(popup);
                }
                BF_Singleton_MonoBehaviour<BaseFrame.TutorialManager>.Instance.SetCompleteTutorialChapter(false);
                FlowNavigationHelper.Pop(this);
            }
            else if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
            {
                RetryFishingEndService service = RetryFishingEndService.Spawn();
                service.Context.stage_idx = inGameUi.tbStage.Index;
                // The game is stopped and the popup popped only after the server answers with
                // success.
                service.Request(true).OnSuccess((RetryFishingEndService.ResponseContext res) =>
                {
                    if (BF_DataManager.Instance.inGameType == BF_Enum.eInGameType.Stage)
                    {
                        // The retry count is reset to 0 only in Stage mode.
                        BF_DataManager.Instance.playerData.SetRetryCount(inGameUi.tbStage.Index, 0);
                    }
                    inGameUi.StopGame(false);
                    FlowNavigationHelper.Pop(this);
                });
            }    
        }

        public void OnBtnContinue()
        {
            inGameUi.CheckPauseInGameSound(false);
            did.CallSafe();
            // Popping triggers Hide, which restores the time scale.
            FlowNavigationHelper.Pop(this);
        }

        public override void Hide()
        {
            // base.Hide runs before the time scale is restored, following the same tutorial rule
            // as Show.
            base.Hide();

            if (BF_Singleton_MonoBehaviour<BaseFrame.TutorialManager>.Instance.isTutorial)
            {
                BaseFrame.Popup_TutorialChapter popup = FlowNavigationHelper.GetPopupViewController<BaseFrame.Popup_TutorialChapter>(ePopupUi.Popup_TutorialChapter);
                if (popup == null)
                {
                    Time.timeScale = 1.0f;
                }
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }

        public void OnBtnOption()
        {
            Parameters parameters = FlowNavigationHelper.SpawnParam();
            parameters["ingame_ui"] = inGameUi;
            parameters["did_ok"] = new Action(SetActive);

            FlowNavigationHelper.PushPopup(ePopupUi.Popup_InGameSettingUi, parameters);
            // The pause popup is deactivated rather than popped, and SetActive reactivates it when
            // the settings popup reports done.
            gameObject.SetActive(false);
        }

        void SetActive()
        {
            gameObject.SetActive(true);
        }
    }
}

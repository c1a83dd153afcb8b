/*
 * Shows the level-up popup with the new player level. On Ok, it either finishes at once or chains
 * notices for the contents unlocked by the levels just gained. Open plays the jingle, logs the
 * reached level, runs the fishbowl and tier checks and shows the popup; the tap area stays
 * disabled until EventEndLevelUpAni. BtnOk collects matching unlock rows and hands control to
 * OpenUnLockContents, which pushes one notice per row. Each notice's Ok opens the next, and the
 * last one carries the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Data;

namespace DorteTor
{
    public class Popup_LevelUp : PopupViewController
    {
        [SerializeField]
        private Text textNowLevel = null;
        [SerializeField]
        private Animator ani = null;
        [SerializeField]
        private Button btnTrans = null;

        private Action m_didOk;
        private Action didOpenUnLockContents;
        private List<tb_Contentsunlock> tbContentsunlockList;
        private int arrIndex = 0;

        private int oldPlayerLevel;
        private int nowplayerlevel;
        private int oldTier;

        public void Open(int _oldPlayerLevel, int _oldTier, Action _didOk = null)
        {
            BaseFrame.BF_Singleton<BaseFrame.BF_Sound>.Instance.PlayEffect(BaseFrame.BF_Enum.eSound.Jingle_Levelup_Player);
            // Re-enabled by EventEndLevelUpAni, so the popup cannot be dismissed before then.
            btnTrans.interactable = false;
            oldPlayerLevel = _oldPlayerLevel;
            oldTier = _oldTier;
            nowplayerlevel = BaseFrame.BF_Singleton<BaseFrame.BF_DataManager>.Instance.playerData.PlayerLevel.Value;
            textNowLevel.text = nowplayerlevel.ToString();

            m_didOk = _didOk;
            // In auto play the popup closes after the global AUTO_LEVEL_UP_CLOSE_TIME delay
            // through OnBtnOkForAuto.
            if (BaseFrame.BF_Singleton<BaseFrame.BF_DataManager>.Instance.CheckAutoPlay()) Invoke("OnBtnOkForAuto", BaseFrame.BF_Singleton_MonoBehaviour<BaseFrame.BF_App>.Instance.GetGlobal(BaseFrame.BF_Enum.eGlobal.AUTO_LEVEL_UP_CLOSE_TIME));

            BaseFrame.PlatformService.Facebook.LogEvent(BaseFrame.eFacebookEventType.Level, BaseFrame.eFacebookEventParam.Achieve_Level, nowplayerlevel);

            GameIoc.PartnerViewModel.CheckLevelUpFishbowles();
            CheckNewTier();

            Show();
        }

        private void CheckNewTier()
        {
            var newTier = DorteTor.Data.TableData.Instance.GetTier(BaseFrame.BF_Singleton<BaseFrame.BF_DataManager>.Instance.playerData.GetPlayerTier());
            // Example: old tier 2, current tier index 3 with UnlockLv 20, and level 20 sets the
            // stage tier lock.
            if(newTier.UnlockLv <= nowplayerlevel && oldTier < newTier.Index)
            {
                GameIoc.PlayerViewModel.SetStageTierLock(true);
            }
        }

        private void OnBtnOkForAuto()
        {
            BtnOk();
        }

        public void BtnOk()
        {
            arrIndex = 0;
            // Picks rows of condition type 1 whose level lies in (old, now]. Going from level 9 to
            // 11 picks levels 10 and 11 but not 9.
            tbContentsunlockList = DorteTor.Data.TableData.Instance.GetContentsunlockRaw().Values.ToList().FindAll(x => x.ContentsUnlockCondType == 1 && ((oldPlayerLevel < x.ContentsUnlockCondCount) && x.ContentsUnlockCondCount <= nowplayerlevel));

            if (tbContentsunlockList == null || tbContentsunlockList.Count == 0)
            {
                m_didOk.CallSafe();

                // The review prompt only appears when no unlock notice is shown; its Ok opens the
                // market page.
                if (nowplayerlevel == BaseFrame.BF_Define.REVIEW_LEVEL)
                {
                    var message = BaseFrame.BF_Singleton<BaseFrame.BF_Localization>.Instance.GetText("Popup_Review_Info", BaseFrame.eTextCategory.Popup);
                    var title = BaseFrame.BF_Singleton<BaseFrame.BF_Localization>.Instance.GetText("Popup_Review_Title", BaseFrame.eTextCategory.Popup);

                    BaseFrame.BF_PopupManager.OpenPopupLobby(BaseFrame.ePopupType.ButtonType2, message, title, () => {
                        Application.OpenURL(BaseFrame.BF_Util.GetMarketUrl());
                    });
                }
            }
            else
            {
                // Sorted by unlock level so the notices appear in level order.
                tbContentsunlockList = tbContentsunlockList.OrderBy(x => x.ContentsUnlockCondCount).ToList();
                didOpenUnLockContents = OpenUnLockContents;
                OpenUnLockContents();
            }

            // This popup is popped in both cases, after the first notice has been pushed.
            FlowNavigationHelper.Pop(this);
        }

        private void OpenUnLockContents()
        {
            var popupParam = FlowNavigationHelper.SpawnParam();
            string strId = string.Format("Contents_Unlock_{0}", tbContentsunlockList[arrIndex].ContentsCode);
            popupParam["popup_type"] = "UnlockContents";
            popupParam["body"] = BaseFrame.BF_Singleton<BaseFrame.BF_Localization>.Instance.GetText(strId, BaseFrame.eTextCategory.ContentsUnlock);

            // With two rows, the first push gets the chain delegate, whose Ok calls back here for
            // index 1. That last push records its ContentsCode as unlockContentsType and carries
            // the caller's callback.
            if (tbContentsunlockList.Count - 1 == arrIndex)
            {
                BaseFrame.BF_Singleton<BaseFrame.BF_DataManager>.Instance.unlockContentsType = tbContentsunlockList[arrIndex].ContentsCode;
                popupParam["did_ok"] = m_didOk;
            }
            else
            {
                popupParam["did_ok"] = didOpenUnLockContents;
            }

            FlowNavigationHelper.PushPopup(ePopupUi.Popup_MissionRewardReceiveNotify, popupParam);
            // Advanced after the push so the next chained call reads the next row.
            arrIndex++;
        }

        public void EventEndLevelUpAni()
        {
            ani.Play("fx_levelup_loop");
            btnTrans.interactable = true;
        }
    }
}

/*
 * Shows the partner level-up popup only after the supply box info request succeeds. Init then
 * plays the jingle, fills the partner icon, level and text, and schedules an automatic close
 * during auto play. Closing pops this popup and pushes Popup_PartnerLevelUpNoti with the same
 * did_ok callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Service;

namespace DorteTor
{
    public class Popup_PartnerLevelUp : PopupViewController
    {
        [SerializeField]
        RawImage iconPartner;
        [SerializeField]
        private Text textNowLevel;
        [SerializeField]
        private Text textExplain;
        [SerializeField]
        private Animator ani;

        System.Action m_didOk;

        int oldLevel;
        int nowlevel;

        public override void OnBackKey()
        {
            OnBtnOk();
        }

        public void Open(System.Action _didOk = null)
        {
            m_didOk = _didOk;

            // Init, and with it Show, runs only when the request succeeds; if it fails, the popup
            // never appears.
            StartCoroutine(ReqeustSupplyBoxInfo());
        }

        void Init()
        {
            // 사운드
            BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.Jingle_Levelup_Player);

            PartnerDesc partner = GameIoc.PartnerViewModel.GetSelectedPartner();
            iconPartner.texture = ResourceHelper.GetPartnerTexture(BF_Enum.ePartnerTexture.PartnerSmall, partner.PartnerIndex);
            nowlevel = partner.Level;
            textNowLevel.text = nowlevel.ToString();
            textExplain.text = BF_Localization.Instance.GetText("Partner_LevelUp_Text", eTextCategory.Partner);

            // 자동낚시 중에 레벨업하면 설정된 시간 후 닫힘.
            if (BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay() == true)
            {
                // Auto play closes the popup after the AUTO_LEVEL_UP_CLOSE_TIME global, in
                // seconds, through the string-named OnBtnOkForAuto.
                Invoke("OnBtnOkForAuto", BF_App.Instance.GetGlobal(BF_Enum.eGlobal.AUTO_LEVEL_UP_CLOSE_TIME));
            }

            GameIoc.SupplyBoxViewModel.CheckSupplyBoxNotification();

            // Shown last, after the texts and notification check are done, so the popup never
            // appears half-filled.
            Show(null);
        }

        IEnumerator ReqeustSupplyBoxInfo()
        {
            WaitForResponse waitFor = GameIoc.SupplyBoxViewModel.RequestSupplyBoxInfo();
            yield return waitFor;
            if (waitFor.IsSuccess())
            {
                Init();
            }
        }

        void OnBtnOkForAuto()
        {
            OnBtnOk();
        }

        public void OnBtnOk()
        {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            // The callback is not run here; it is handed on to the level-up dialogue, which runs
            // it when that dialogue closes.
            FlowNavigationHelper.Pop(this);

            Parameters param = FlowNavigationHelper.SpawnParam();
            param["did_ok"] = m_didOk;
            var popup = FlowNavigationHelper.PushPopup<Popup_PartnerLevelUpNoti>(ePopupUi.Popup_PartnerLevelUpNoti, param);           
        }
    }
}

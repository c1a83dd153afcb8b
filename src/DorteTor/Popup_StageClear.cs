/*
 * Stage clear popup. Open plays a level-up jingle, sets the text and stores the callback, then
 * calls Show. Under auto play it also schedules OnBtnOk after the global AUTO_LEVEL_UP_CLOSE_TIME
 * delay. The back key and OK both play a click and pop.
 */
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class Popup_StageClear : PopupViewController
    {
        [SerializeField] private Text textExplain;
        [SerializeField] private Animator ani;

        public override void OnBackKey()
        {
            OnBtnOk();
        }

        System.Action m_didOk;
        public void Open(System.Action _didOk = null)
        {
			BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.Jingle_Levelup_Player);

            textExplain.text = BF_Singleton<BF_Localization>.Instance.GetText("InGame_StageClear_Text", eTextCategory.InGame);
            m_didOk = _didOk;
            if (BF_Singleton<BF_DataManager>.Instance.CheckAutoPlay() == true)
            {
                // Invoked by name, so the string must match OnBtnOkForAuto.
                Invoke("OnBtnOkForAuto", BF_Singleton_MonoBehaviour<BF_App>.Instance.GetGlobal(BF_Enum.eGlobal.AUTO_LEVEL_UP_CLOSE_TIME));
            }

            Show(null);
        }

        void OnBtnOkForAuto()
        {
            OnBtnOk();
        }
        public void OnBtnOk()
        {
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			FlowNavigationHelper.Pop(this);
		}
    }
}

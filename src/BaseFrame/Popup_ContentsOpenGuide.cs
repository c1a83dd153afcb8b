/*
 * Tells the player that a locked content is opened elsewhere and offers to move to the Lobby
 * scene. Show reads the unlock row for the content type stored in BF_DataManager and fills in the
 * localized guide. OK changes the scene, while cancel clears that stored type and runs the did_ok
 * callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame
{
    public class Popup_ContentsOpenGuide : DorteTor.PopupViewController
    {
        [SerializeField] private Text txtGuide;
        [SerializeField] private Button btnCancel;
        [SerializeField] private Button btnOk;

        private Action m_didOk;

        private void Start()
        {
            btnCancel.onClick.AddListener(OnBtnCancel);
            btnOk.onClick.AddListener(OnBtnOk);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            m_didOk = parameters.GetValueOrDefault<Action>("did_ok", null, true);

            // Picks the unlock row whose ContentsCode equals the pending content type. Its
            // ContentsUnlockCondCount fills the first format placeholder of the guide text, whose
            // key ends with that type's number.
            tb_Contentsunlock tbContentsunlock = TableData.Instance.GetContentsunlockRaw().Values.ToList().Find(x => x.ContentsCode == BF_DataManager.Instance.unlockContentsType);

            string sGuide = BF_Localization.Instance.GetText("Contents_Lock_MoveGuide_" + BF_DataManager.Instance.unlockContentsType, eTextCategory.ContentsUnlock);
            txtGuide.text = string.Format(sGuide, tbContentsunlock.ContentsUnlockCondCount);
        }

        private void OnBtnOk()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            // 인게임 마을이동 처리
            {
                // Sounds from the in-game scene are stopped before leaving it for the Lobby.
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == eScene.InGame.ToString())
                {
                    BF_Sound.Instance.StopEverything();
                }

                FlowNavigationHelper.ChangeScene(eScene.Lobby);
            }

            FlowNavigationHelper.Pop(this);
        }

        private void OnBtnCancel()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            BF_DataManager.Instance.unlockContentsType = 0;
            m_didOk.CallSafe();

            FlowNavigationHelper.Pop(this);
        }
    }
}

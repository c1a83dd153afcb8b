/*
 * Shows a general lobby message popup whose buttons depend on the popup type, and runs an optional
 * callback on Ok. Open resets every optional button, applies the per-type layout, fills in the
 * text and title, and shows the popup. Ok, and the back key for ButtonType0, call the callback and
 * pop; cancel pops without it. ButtonMoreGame opens either an in-app more-games screen or the
 * store page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class Popup_Lobby : PopupViewController
    {
        [SerializeField]
        private Button btnBlindCancel = null;
        [SerializeField]
        private Button btnBlindOk = null;
        [SerializeField]
        private Text textTitle = null;
        [SerializeField]
        private Text textInfo = null;
        [SerializeField]
        private Text textInfoCenter = null;
        [SerializeField]
        private Button btnCancel = null;
        [SerializeField]
        private Button btnOk = null;

        [SerializeField]
        private GameObject btnMoreGame = null;

        private BaseFrame.ePopupType popupType;
        private Action m_didOk;

        public override void OnBackKey()
        {
            // ButtonType0 has no cancel, so the back key acts as Ok and runs the callback; all
            // other types cancel.
            if (popupType == BaseFrame.ePopupType.ButtonType0)
            {
                OnBtnOk();
                return;
            }

            OnBtnCancel();
        }

        public void Open(BaseFrame.ePopupType _type, string _info, string _title = "", Action _didOk = null)
        {
            popupType = _type;
            // Default layout has the blind buttons and more-game off and Ok and cancel on. A type
            // not listed in the switch keeps this layout.
            btnBlindCancel.gameObject.SetActive(false);
            btnBlindOk.gameObject.SetActive(false);
            btnMoreGame.gameObject.SetActive(false);

            btnCancel.gameObject.SetActive(true);
            btnOk.gameObject.SetActive(true);
            // ButtonType0 uses the centered text and the other types use textInfo; both receive
            // the same string.
            textInfo.gameObject.SetActive(_type != BaseFrame.ePopupType.ButtonType0);
            textInfoCenter.gameObject.SetActive(_type == BaseFrame.ePopupType.ButtonType0);

            m_didOk = _didOk;

            switch (_type)
            {
                // No visible buttons here; only the blind Ok area closes the popup.
                case BaseFrame.ePopupType.ButtonType0:
                    btnCancel.gameObject.SetActive(false);
                    btnOk.gameObject.SetActive(false);
                    btnBlindOk.gameObject.SetActive(true);
                    break;

                case BaseFrame.ePopupType.ButtonType1:
                    btnCancel.gameObject.SetActive(false);
                    btnBlindOk.gameObject.SetActive(true);
                    break;
                        
                case BaseFrame.ePopupType.ButtonType2:
                    btnBlindCancel.gameObject.SetActive(true);
                    break;

                case BaseFrame.ePopupType.ExitPopupType:
                    btnBlindCancel.gameObject.SetActive(true);
                    btnMoreGame.gameObject.SetActive(true);
                    break;
            }

            textInfo.text = _info;
            textInfoCenter.text = _info;

            string title = string.Empty;
            // Only an exact empty string falls back to the localized notify title; a null title is
            // assigned as is.
            if (_title == string.Empty)
            {
                title = BaseFrame.BF_Singleton<BaseFrame.BF_Localization>.Instance.GetText("Common_Notify", BaseFrame.eTextCategory.Common);
            }
            else
            {
                title = _title;
            }

            textTitle.text = title;

            Show();
        }

        public void OnBtnCancel()
        {
            FlowNavigationHelper.Pop(this);
        }

        public void OnBtnOk()
        {
            // The callback runs before the pop.
            m_didOk.CallSafe();

            FlowNavigationHelper.Pop(this);
        }

        public void ButtonMoreGame()
        {
            if (MoreManager.Instance.isMoreViewOk())
            {
                // The screen is created from the Resources prefab under the object named exactly
                // Canvas (System-Overlay), with its sizeDelta reset to zero.
                var canvasObj = GameObject.Find("Canvas (System-Overlay)");
                var obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/0_Pool/UI/MoreSceneUI"));
                obj.transform.SetParentLocalReset(canvasObj.transform);
                obj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
                obj.SetActive(true);
            }
            else
            {
                // Otherwise the store's developer page opens through Application.OpenURL.
                string AppInfo = null;
                //아래 주소에 스토어 자사스튜디오 URL 입력하면됨
                AppInfo = "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID";
                Application.OpenURL(AppInfo);
            }
        }
    }
}

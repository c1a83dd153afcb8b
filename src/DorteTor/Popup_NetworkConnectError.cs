/*
 * A network error popup with three layouts chosen by ePopupType. Type 0 shows centered text and
 * only the blind OK button, type 1 hides the cancel button, and type 2 keeps both buttons and can
 * add a blind cancel. Open first resets every button to a default, and the switch then applies the
 * type. The OK label is fetched from localization and cached in strTextOk until a button handler
 * clears it.
 */
using UnityEngine;
using UnityEngine.UI;

using BaseFrame;

namespace DorteTor
{
    public class Popup_NetworkConnectError : MonoBehaviour
    {
        [SerializeField] private Button btnBlindCancel;
        [SerializeField] private Button btnBlindOk;
        [SerializeField] private Text textTitle;
        [SerializeField] private Text textInfo;
        [SerializeField] private Text textInfoCenter;
        [SerializeField] private Text textOk;
        [SerializeField] private Button btnCancel;
        [SerializeField] private Button btnOk;

        private ePopupType popupType;
        private System.Action _didOk;
        private string strTextOk;
        bool isLockBackKey;

        private void SetActive(bool _isActive)
        {
            gameObject.SetActive(_isActive);
        }

        public void Open(ePopupType _type, string info, string title = "", System.Action didOk = null, bool _isLockBackKey = false)
        {
            popupType = _type;
            isLockBackKey = _isLockBackKey;

            btnBlindCancel.gameObject.SetActive(false);
            btnBlindOk.gameObject.SetActive(false);
            btnCancel.gameObject.SetActive(true);
            btnOk.gameObject.SetActive(true);
            // Type 0 uses the centered text field and the other types use the normal one; both
            // fields get the same text below.
            textInfo.gameObject.SetActive(_type != ePopupType.ButtonType0);
            textInfoCenter.gameObject.SetActive(_type == ePopupType.ButtonType0);
            _didOk = didOk;

            switch (_type)
            {

                case ePopupType.ButtonType0: // 서버 연결 불안정 
                    btnCancel.gameObject.SetActive(false);
                    btnOk.gameObject.SetActive(false);
                    btnBlindOk.gameObject.SetActive(true);
                    break;

                case ePopupType.ButtonType1: // 서버 점검 시
                    btnCancel.gameObject.SetActive(false); // 오른쪽 버튼 비활성
                    // In types 1 and 2, a locked back key keeps the blind button hidden; type 0
                    // always shows the blind OK.
                    btnBlindOk.gameObject.SetActive(!_isLockBackKey);  // 뒤로가기 시 강제 종료
                    break;

                case ePopupType.ButtonType2: // 서버 통신 오류, 잘못된 네트워크 정보
                    btnBlindCancel.gameObject.SetActive(!_isLockBackKey); // 하단 뒤로가기 버튼 활성, 왼쪽 Back 화면만 슬롯 화면 활성화
                    break;
            }

            textInfo.text = info;
            textInfoCenter.text = info;
            // Fetched only while empty; the button handlers empty it, so the next Open loads the
            // localized text again.
            if (strTextOk.IsNullOrEmpty())
            {
                strTextOk = BF_Singleton<BF_Localization>.Instance.GetText("Common_Ok", eTextCategory.Common);
            }
            textOk.text = strTextOk;
            SetActive(true);
        }
        public void BtnCancel()
        {
            // Only clears the cached label; it neither hides the popup nor runs the callback.
            strTextOk = string.Empty;
        }
        public void BtnOk()
        {
            // Hidden before the callback runs, so a callback that reopens this popup is not hidden
            // again afterwards.
            SetActive(false);
            _didOk.CallSafe();
            strTextOk = string.Empty;
        }
    }

}

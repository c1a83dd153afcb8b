/*
 * Shows a generic confirmation popup in one of three button layouts, sets its message and OK
 * label, and closes it through BtnOk or BtnCancel. The five-argument Open overload configures the
 * buttons and calls Show. The other two overloads first store an OK label or a cancel callback,
 * then delegate to it. The chosen button records a return value in WaitForRun (0 for OK, 1 for
 * cancel), runs the stored callback, clears the custom OK label and pops the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
    public class Popup_2did : DorteTor.PopupViewController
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
        private Action _didOk;
        private Action _didCancel;
        private string strTextOk;
        /// <summary>
        /// When set, the back key does nothing, and in layouts 1 and 2 the blind button is hidden
        /// too, so the popup closes only through its visible buttons.
        /// </summary>
        private bool isLockBackKey;

        public override void OnBackKey()
        {
            if (isLockBackKey)
            {
                return;
            }

            // Layout 0 has no cancel button, so the back key confirms; every other layout treats
            // it as cancel.
            if (popupType == ePopupType.ButtonType0)
                BtnOk();
            else
                BtnCancel();
        }

        public void Open(ePopupType type, string info, string title, string _textOk, Action didOk = null, bool isLockBackKey = false)
        {
            // Kept in a field so the main overload shows it instead of the localized default; both
            // close buttons clear it again.
            strTextOk = _textOk;
            Open(type, info, title, didOk, isLockBackKey);
        }

        public void Open2did(ePopupType _type, string info, string title = "", Action didCancel = null, Action didOk = null, bool _isLockBackKey = false)
        {
            _didCancel = didCancel;
            Open(_type, info, title, didOk, _isLockBackKey);
        }

        public void Open(ePopupType _type, string info, string title = "", Action didOk = null, bool _isLockBackKey = false)
        {
            popupType = _type;
            isLockBackKey = _isLockBackKey;

            btnBlindCancel.gameObject.SetActive(false);
            btnBlindOk.gameObject.SetActive(false);
            btnCancel.gameObject.SetActive(true);
            btnOk.gameObject.SetActive(true);

            // Layout 0 shows the message in the centered text and the other layouts in the regular
            // one; both texts receive the same string below.
            textInfo.gameObject.SetActive(_type != ePopupType.ButtonType0);
            textInfoCenter.gameObject.SetActive(_type == ePopupType.ButtonType0);

            _didOk = didOk;

            switch (_type)
            {
                // Layout 0 hides both regular buttons and leaves only the blind OK button.
                case ePopupType.ButtonType0:
                    {
                        btnCancel.gameObject.SetActive(false);
                        btnOk.gameObject.SetActive(false);

                        btnBlindOk.gameObject.SetActive(true);
                    }
                    break;

                case ePopupType.ButtonType1:
                    {
                        btnCancel.gameObject.SetActive(false);

                        btnBlindOk.gameObject.SetActive(!_isLockBackKey);
                    }
                    break;


                case ePopupType.ButtonType2:
                    {
                        btnBlindCancel.gameObject.SetActive(!_isLockBackKey);
                    }
                    break;
            }

            textInfo.text = info;
            textInfoCenter.text = info;

            // An empty field means no custom label was given for this opening, so the localized
            // common OK text is used.
            if (strTextOk.IsNullOrEmpty())
                strTextOk = BF_Localization.Instance.GetText("Common_Ok", eTextCategory.Common);

            textOk.text = strTextOk;

            Parameters param = DorteTor.FlowNavigationHelper.SpawnParam();

            Show(param);

            DorteTor.FlowNavigationHelper.DespawnParam(param);
        }

        public void BtnCancel()
        {
            // 1 tells whoever waits on WaitForRun that the popup was cancelled; BtnOk stores 0.
            WaitForRun.SetReturnValue(1);

            _didCancel.CallSafe(); // Call didCancel action
            _didCancel = null;

            strTextOk = string.Empty;
            DorteTor.FlowNavigationHelper.Pop(this);
        }

        public void BtnOk()
        {
            WaitForRun.SetReturnValue(0);

            _didOk.CallSafe(); // Call didOk action
            _didCancel = null;

            strTextOk = string.Empty;
            DorteTor.FlowNavigationHelper.Pop(this);
        }
    }
}

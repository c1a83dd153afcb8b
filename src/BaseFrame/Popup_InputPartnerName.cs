/*
 * Shows a popup for naming the selected partner, displays a coral cost, and passes the accepted
 * name to the caller. Open reads the cost, then uses the partner's NameCheck flag and the player's
 * coral to decide whether Ok is usable, clears the field and shows the popup. OnBtnOk checks the
 * name with IsApplyInputNickName, then calls the stored callback and pops. OnBtnClose clears the
 * field and pops without calling back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Data;
using DorteTor;

namespace BaseFrame
{
    public class Popup_InputPartnerName : DorteTor.PopupViewController
    {
        public InputField input;
        public Button BtnOk;
        public Text textCost;
        public Text textOk;
        public Text guideText;

        private int cost;
        private Action<string> didOk;

        public void Open(Action<string> _did = null)
        {
            // Field2 of defined-value row 1 is the cost that is compared with coral below.
            cost = TableData.Instance.GetDefinedvalue(1).Field2;
            textCost.text = cost.ToString();
            textOk.text = BF_Singleton<BF_Localization>.Instance.GetText("Common_Ok", eTextCategory.Common);
            guideText.text = string.Format(BF_Singleton<BF_Localization>.Instance.GetText("Popup_InputPartnerName_Guide", eTextCategory.Popup), BF_Define.PARTNER_NAME_MIN_CHAR, BF_Define.PARTNER_NAME_MAX_CHAR);

            PartnerDesc tbPartner = GameIoc.PartnerViewModel.GetSelectedPartner();

            // NameCheck false makes this naming free: Ok is enabled and the cost text shows 0,
            // while the cost field keeps the table value.
            if (tbPartner.NameCheck == false)
            {
                textOk.color = Color.white;
                BtnOk.interactable = true;
                textCost.text = 0.ToString();
            }
            else
            {
                int coral = GameIoc.PlayerViewModel.GetCoral();
                // Example: a cost of 50 with 30 coral grays out the Ok label and disables the
                // button.
                if (coral < cost)
                {
                    textOk.color = Color.gray;
                    BtnOk.interactable = false;
                }
                else
                {
                    textOk.color = Color.white;
                    BtnOk.interactable = true;
                }
            }

            didOk = _did;
            input.text = string.Empty;
            Show();
        }

        public void OnBtnOk()
        {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            if (IsApplyInputNickName() == false)
            {
                return;
            }
            didOk.CallSafe(input.text);
            FlowNavigationHelper.Pop(this);
        }

        public void OnBtnClose()
        {
            // Clearing here means a closed popup leaves no text behind; Open also clears it.
            input.text = string.Empty;
            FlowNavigationHelper.Pop(this);
        }

        /// <summary>
        /// Runs the same ordered checks as the nickname popup, but with the partner length limits
        /// and reusing the nickname error text keys. The first failure shows a one-button popup and
        /// returns false; an empty message means the name is accepted.
        /// </summary>
        private bool IsApplyInputNickName()
        {
            string message = string.Empty;

            if (input.text.Length < BF_Define.PARTNER_NAME_MIN_CHAR)
            {
                message = BF_Singleton<BF_Localization>.Instance.GetText("Popup_InputNickName_ErrorTooShort", eTextCategory.Popup);
                message = string.Format(message, BF_Define.PARTNER_NAME_MIN_CHAR);
            }
            else if (BF_Define.PARTNER_NAME_MAX_CHAR < input.text.Length)
            {
                message = BF_Singleton<BF_Localization>.Instance.GetText("Popup_InputNickName_ErrorTooLong", eTextCategory.Popup);
                message = string.Format(message, BF_Define.PARTNER_NAME_MAX_CHAR);
            }
            else if (BF_Util.CheckHangul(input.text) == false)
            {
                message = BF_Singleton<BF_Localization>.Instance.GetText("Popup_InputNickName_ErrorNotAllowWord", eTextCategory.Popup);
            }
            else if (BF_Util.ExistSpecialChar(input.text))
            {
                message = BF_Singleton<BF_Localization>.Instance.GetText("Popup_InputNickName_ErrorNotAllowWord", eTextCategory.Popup);
            }

            if (message.Equals(string.Empty))
            {
                // 닉네임 사용 가능.
                return true;
            }

            BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType1, message, string.Empty, null);
            return false;
        }
    }
}

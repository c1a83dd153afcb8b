/*
 * Shows a popup where the player types a nickname, either as a required first entry or as a paid
 * change, and passes the accepted text to the caller. Open picks the mode, fills in the guide and
 * cost display, and shows the popup. OnBtnOk checks the text through IsApplyInputNickName and,
 * only when that passes, calls the stored callback and pops the popup. OnBtnClose pops without
 * calling back. The mode flag set in Open also decides whether the back key can close the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DorteTor.Data;

namespace BaseFrame
{
    public class Popup_InputNickName : DorteTor.PopupViewController
    {
        [SerializeField]
        private Text txtGuide = null;
        [SerializeField]
        private InputField input = null;
        [SerializeField]
        private Button btnBlindClose = null;
        [SerializeField]
        private Button btnClose = null;
        [SerializeField]
        private Button btnOk = null;
        [SerializeField]
        private AtlasImage iconCost = null;
        [SerializeField]
        private Text txtCost = null;
        [SerializeField]
        private Color costColor = Color.white;
        [SerializeField]
        private Button btnChange = null;
        private Action<string> _didOk;
        /// <summary>
        /// Set by Open; true means change mode, where the popup can be dismissed without entering a
        /// name.
        /// </summary>
        private bool _isActiveCancel;

        public void Open(bool isActiveCancel, Action<string> did = null)
        {
            _isActiveCancel = isActiveCancel;
            // With isActiveCancel false, only Ok is shown and the blind area is inert, so the
            // player cannot leave without a valid name. With true, close, change and the blind
            // area work and Ok is hidden.
            btnBlindClose.interactable = isActiveCancel;
            btnClose.gameObject.SetActive(isActiveCancel);
            btnOk.gameObject.SetActive(isActiveCancel == false);
            btnChange.gameObject.SetActive(isActiveCancel);

            string guide = BF_Singleton<BF_Localization>.Instance.GetText("Popup_InputNickName_Guide", eTextCategory.Popup);
            txtGuide.text = string.Format(guide, BF_Define.PLAYER_NAME_MIN_CHAR, BF_Define.PLAYER_NAME_MAX_CHAR);

            if (isActiveCancel)
            {
                // 닉네임 변경 비용 설정
                var tbDefinedvalue = Enumerable.Single(tb_Definedvalue.Objects, x => x.Index == 16);
                // Single throws unless exactly one row has Index 16. That row's Field1 is used as
                // the item id and its Field2 as the cost.
                var changeNickItemId = tbDefinedvalue.Field1;
                var changeNickItemCost = tbDefinedvalue.Field2;

                // When GetPlayerNameCheck is false the change is free, so the comparison below
                // passes for any non-negative item count.
                if (BF_Singleton<BF_DataManager>.Instance.playerData.GetPlayerNameCheck() == false)
                {
                    changeNickItemCost = 0;
                }

                var consumeItemCount = DorteTor.GameIoc.PlayerViewModel.GetConsumeItemCount(changeNickItemId);
                // Example: a cost of 100 with 40 items held gives false, so the cost shows red and
                // btnChange is disabled.
                var isEnoughtCost = changeNickItemCost <= consumeItemCount;
                iconCost.spriteName = DorteTor.ResourceHelper.ItemSpriteName(changeNickItemId);
                txtCost.text = changeNickItemCost.ToString();
                txtCost.color = isEnoughtCost ? costColor : Color.red;
                btnChange.interactable = isEnoughtCost;
            }
            _didOk = did;
            // Change mode prefills the current nickname; first entry starts empty.
            input.text = isActiveCancel ? BF_Singleton<BF_DataManager>.Instance.playerData.nickName : string.Empty;
            Show();
        }

        public override bool IsCloseableAsBackKey()
        {
            return _isActiveCancel;
        }

        public void OnBtnOk()
        {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            // On failure, IsApplyInputNickName has already shown the error, and this popup stays
            // open for another try.
            if (IsApplyInputNickName() == false)
            {
                return;
            }
            _didOk.CallSafe(input.text);
            DorteTor.FlowNavigationHelper.Pop(this);
        }

        public void OnBtnClose()
        {
            DorteTor.FlowNavigationHelper.Pop(this);
        }

        /// <summary>
        /// Checks run in order, and only the first failing one sets message: too short, too long,
        /// CheckHangul false, then special characters. Lengths count UTF-16 char units, so with a
        /// minimum of 2 a one-char name fails the first test. An empty message means the name is
        /// accepted; otherwise a one-button lobby popup shows the reason and false is returned.
        /// </summary>
        private bool IsApplyInputNickName()
        {
            string message = string.Empty;

            if (input.text.Length < BF_Define.PLAYER_NAME_MIN_CHAR)
            {
                message = BF_Singleton<BF_Localization>.Instance.GetText("Popup_InputNickName_ErrorTooShort", eTextCategory.Popup);
                message = string.Format(message, BF_Define.PLAYER_NAME_MIN_CHAR);
            }
            else if (BF_Define.PLAYER_NAME_MAX_CHAR < input.text.Length)
            {
                message = BF_Singleton<BF_Localization>.Instance.GetText("Popup_InputNickName_ErrorTooLong", eTextCategory.Popup);
                message = string.Format(message, BF_Define.PLAYER_NAME_MAX_CHAR);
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

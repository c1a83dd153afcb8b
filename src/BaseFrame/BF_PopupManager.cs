/*
 * Static entry points that open popups. Each one pushes a popup instance through
 * FlowNavigationHelper, then passes the message, title, values and callbacks to that instance.
 * Generic message popups are pushed by prefab name with PushSystem ("Popup" or "Popup_2did"),
 * while feature popups are pushed with an ePopupUi value through PushPopup. The push has to come
 * first because the following Open or SetData call configures the instance it returns.
 */
using System;
using System.Collections.Generic;
using DorteTor;
using UnityEngine;

using BaseFrame;

namespace BaseFrame
{
    public static class BF_PopupManager
    {
        /// <summary>
        /// Same as Open, but it returns the popup and always leaves the back key unlocked.
        /// </summary>
        public static BasePopup OpenTest(ePopupType _type, string _info, string _title = "", Action _didOk = null)
        {

            BasePopup popup = FlowNavigationHelper.PushSystem<BasePopup>("Popup", null);
            popup.Open(_type, _info, _title, _didOk, false);

            return popup;
        }

        public static void Open(ePopupType _type, string _info, string _title = "", Action _didOk = null, bool _isLockBackKey = false)
        {

            BasePopup popup = FlowNavigationHelper.PushSystem<BasePopup>("Popup", null);
            popup.Open(_type, _info, _title, _didOk, _isLockBackKey);
        }


        /// <summary>
        /// Two-button variant: _didCancel and _didOk are handed to the popup as separate callbacks.
        /// </summary>
        public static void Open2did(ePopupType _type, string _info, string _title = "", Action _didCancel = null, Action _didOk = null, bool _isLockBackKey = false)
        {

            Popup_2did popup = FlowNavigationHelper.PushSystem<Popup_2did>("Popup_2did", null);
            popup.Open2did(_type, _info, _title, _didCancel, _didOk, _isLockBackKey);
        }

        public static void OpenPopupLobby(ePopupType _type, string _info, string _title = "", Action _didOk = null)
        {
            Popup_Lobby popup = FlowNavigationHelper.PushPopup<Popup_Lobby>(ePopupUi.Popup_Lobby, null);
            popup.Open(_type, _info, _title, _didOk);
        }

        /// <summary>
        /// Adds a custom OK button label through the popup overload that takes _textOk.
        /// </summary>
        public static void OpenOkText(ePopupType _type, string _info, string _title = "", string _textOk = "", Action _didOk = null, bool _isLockBackKey = false)
        {
            BasePopup popup = FlowNavigationHelper.PushSystem<BasePopup>("Popup", null);
            popup.Open(_type, _info, _title, _textOk, _didOk, _isLockBackKey);
        }
        
        public static void OpenLandingFishHandleResult(string _info, string _title, eLandingFishHandleType _fishHandleType, int _price,
            int _oldPartnerLevel, int _partnerGiftExp, int _fishBowlRewardCount, int _fishBowlPoint, Action _didOk)
        {
            Popup_LandingFishHandleResult popup = FlowNavigationHelper.PushPopup<Popup_LandingFishHandleResult>(ePopupUi.Popup_LandingFishHandleResult, null);
            popup.Open(_info, _title, _fishHandleType, _price, _oldPartnerLevel, _partnerGiftExp, _fishBowlRewardCount, _fishBowlPoint, _didOk);
        }
        

        /// <summary>
        /// The old player level and tier are passed so the popup has the values from before the
        /// level-up.
        /// </summary>
        public static void PopupPlayerLevelUp(int _oldPlayerLevel, int _oldTier, Action _did = null)
        {
            Popup_LevelUp popup = FlowNavigationHelper.PushPopup<Popup_LevelUp>(ePopupUi.Popup_LevelUp, null);
            popup.Open(_oldPlayerLevel, _oldTier, _did);
        }
        
        public static void PopupPartnerLevelUp(Action _did = null)
        {
            Popup_PartnerLevelUp popup = FlowNavigationHelper.PushPopup<Popup_PartnerLevelUp>(ePopupUi.Popup_PartnerLevelUp, null);
            popup.Open(_did);
        }

        public static void PopupMissionRewardReceiveNotify(DorteTor.Service.Param.Player recv_player
            , DorteTor.Service.Param.Currency recv_currencies
            , List<DorteTor.Service.Param.Item> items
            , List<DorteTor.Service.Param.PartnerInven> partnerInvens
            , List<DorteTor.Service.Param.Gift> gifts
            , int exp
            , List<DorteTor.Service.Param.SupplyBox> supplyBoxes
            , Action _did = null)
        {
            // The callback travels in the push parameters under "did_ok" instead of through
            // SetData, so it has to be in param before PushPopup is called.
            Parameters param = FlowNavigationHelper.SpawnParam();
            param["did_ok"] = _did;

            Popup_MissionRewardReceiveNotify popup = FlowNavigationHelper.PushPopup<Popup_MissionRewardReceiveNotify>(ePopupUi.Popup_MissionRewardReceiveNotify, param);
            popup.SetData(recv_player, recv_currencies, items, partnerInvens, gifts, exp, supplyBoxes);
        }

        public static void OpenPopupNetworkError(int errorCode)
        {

        }
    }
}

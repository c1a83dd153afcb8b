/*
 * Handles option screen input: button presses and setting toggles arrive as name strings and are
 * routed to sound, push, vibration, language and distance-unit settings kept by app singletons, or
 * to popups and URLs. Toggle values are ints, 0 for off and anything else for on, and
 * TapButtonDefault reports stored settings back in the same form. Platform login runs as a chain:
 * warning popup, platform login, guest flag cleared, server link request, then a popup that
 * restarts the app.
 */
using BaseFrame;
using DorteTor;
using DorteTor.Service;
using IgaworksUnityAOS;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class OptionViewModel : MonoBehaviour
{
    /// <summary>
    /// Set on every ButtonEvent call; RefreshLanguage reads it, so it is only valid once
    /// ButtonEvent has run.
    /// </summary>
    private OptionViewController optionViewController;

    public OptionViewModel()
    {
    }

    public void ButtonEvent(OptionViewController _optionViewController, string _name, Text _ojbect = null)
    {
        optionViewController = _optionViewController;
        // Names not matched by a case fall through and nothing happens.
        switch (_name)
        {
            case "Button_Coupon":
                break;
            case "Button_Google":                       //구글 로그인
                OnClickGoogle();
                break;
            case "Button_Apple":                        //애플 로그인
                OnClickGameCenter();
                break;
            case "Button_Facebook":
                break;
            case "Button_Fanpage":                      //페이지북 페이지 이동
                OnClickFacebookPage();
                break;
            case "Button_Cs":                           //CS 고객센터 이동
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_Cs);
                break;
            case "Button_Language":
                var param = FlowNavigationHelper.SpawnParam();
                // optionViewController is already set above, so when the popup calls this did_ok
                // action RefreshLanguage can reach the controller.
                param["did_ok"] = (Action)RefreshLanguage;
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_Language, param);
                break;
            case "Button_Notice":
                // Shows the Igaworks LiveOps popup registered under the notice_option key.
                IgaworksUnityPluginAOS.LiveOps.showPopUp("notice_option");
                break;
            case "Button_Gdpr":
                break;
        }
    }

    /// <summary>
    /// 페이스북 로그인 완료 후 콜백
    /// </summary>
    private void CallBackFacebookLogin(bool _isLogin)
    {
        var text = string.Empty;
        // On success the popup's action restarts the app through BF_App.RestartApp; on failure it
        // only shows the message.
        if (_isLogin)
        {
            text = "페이스북 로그인 성공!!\nPlayerId: " + PlatformService.Facebook.PlayerId + "\nPlayerName: " + PlatformService.Facebook.PlayerName + "\n게임을 재실행 합니다.a";
            BF_PopupManager.Open(ePopupType.ButtonType1, text, string.Empty, BF_Singleton_MonoBehaviour<BF_App>.Instance.RestartApp, true);
        }
        else
        {
            text = "페이스북 로그인 실패!!a";
            BF_PopupManager.Open(ePopupType.ButtonType1, text);
        }
    }

    /// <summary>
    /// 언어 셋팅에 팝업에서 언어 바꿀때 콜백
    /// </summary>
    private void RefreshLanguage()
    {
        // Re-reads platform info on the controller captured by the last ButtonEvent call.
        optionViewController.SetFlatformInfo();
    }

    /// <summary>
    /// 각 옵션 토글시 실행
    /// </summary>
    public void TapButtonEvent(string _name, int _value)
    {
        // _value 0 means off and any other value on, as in each Set method below.
        switch (_name)
        {
            case "SetMusic":
                SetMusicEnable(_value);
                break;
            case "SetSound":
                SetSoundEnable(_value);
                break;
            case "SetPush":
                SetPushEnable(_value);
                break;
            case "SetVibration":
                SetVivrationEnable(_value);
                break;
        }
    }

    /// <returns> 0 = false , 1 = true</returns>
    public int TapButtonDefault(string _name)
    {
        // Unknown names return 0, same as off.
        int tempValue = 0;
        switch (_name)
        {
            case "SetMusic":
                if (BF_Singleton<BF_Sound>.Instance.LoadBGMOnOff())
                {
                    tempValue = 1;
                }
                else
                {
                    tempValue = 0;
                }
                break;
            case "SetSound":
                if (BF_Singleton<BF_Sound>.Instance.LoadEffectOnOff())
                {
                    tempValue = 1;
                }
                else
                {
                    tempValue = 0;
                }
                break;
            case "SetPush":
                if (BF_Singleton_MonoBehaviour<BF_Platform>.Instance.LoadPushOnOff())
                {
                    tempValue = 1;
                }
                else
                {
                    tempValue = 0;
                }
                break;
            case "SetVibration":
                if (BF_Vibration.LoadOnOff())
                {
                    tempValue = 1;
                }
                else
                {
                    tempValue = 0;
                }
                break;
        }
        return tempValue;
    }

    /// <summary>
    /// 배경음 설정 - 리스너 클릭 이벤트
    /// </summary>
    public void SetMusicEnable(int _index)
    {
        if (_index == 0)
        {
            BF_Singleton<BF_Sound>.Instance.SaveBGMOnOff(false);
        }
        else
        {
            BF_Singleton<BF_Sound>.Instance.SaveBGMOnOff(true);
        }
    }

    public void SetMusicVolume(float _value)
    {

    }

    /// <summary>
    /// 효과음 설정 - 리스너 클릭 이벤트
    /// </summary>
    public void SetSoundEnable(int _index)
    {
        if (_index == 0)
        {
            BF_Singleton<BF_Sound>.Instance.SaveEffectOnOff(false);
        }
        else
        {
            BF_Singleton<BF_Sound>.Instance.SaveEffectOnOff(true);
            // The button sound is played only on the enabling path, after the save.
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
        }
    }

    public void SetSoundVolume(float _value)
    {

    }

    /// <summary>
    /// 푸쉬 알림 설정 - 선택 팝업 오픈 후 콜백
    /// </summary>
    public void SetPushEnable(int _index)
    {
        // OnValueChangedPush must run before SavePushOnOff: it compares the request with the
        // stored value from LoadPushOnOff and returns early when they match, so saving first would
        // make it skip every change.
        bool value = _index == 0 ? false : true;
        OnValueChangedPush(value);
        BF_Singleton_MonoBehaviour<BF_Platform>.Instance.SavePushOnOff(value);
    }

    /// <summary>
    /// 푸쉬 알림 선택한 상태로 콜백
    /// </summary>
    private void OnValueChangedPush(bool isOn)
    {
        // Returns without any side effect when the requested state already equals the stored one,
        // e.g. on when push is already saved as on.
        if (isOn)
        {
            if (BF_Singleton_MonoBehaviour<BF_Platform>.Instance.LoadPushOnOff())
            {
                return;
            }
        }
        else
        {
            if (!BF_Singleton_MonoBehaviour<BF_Platform>.Instance.LoadPushOnOff())
            {
                return;
            }
        }

        // Korean users get a popup whose localized text is formatted with the current time as {0}
        // and the app name as {1}.
        if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsKorean())
        {
            DateTime now = BF_Util.GetNowDateTime(true);
            string appName = BF_Singleton<BF_Localization>.Instance.GetText("Title_AppName", eTextCategory.Title);
            string didKey = isOn ? "Option_Popup_PushSelect_On" : "Option_Popup_PushSelect_Off";
            string did = BF_Singleton<BF_Localization>.Instance.GetText(didKey, eTextCategory.Option);


            string text = string.Format(did, now, appName);
            BF_PopupManager.Open(ePopupType.ButtonType1, text);
        }

        // The Adbrix push flag follows the new state, and all local pushes are registered or
        // unregistered to match.
        PlatformService.Adbrix.SetEnablePush(isOn);
        if (isOn)
        {
            PlatformService.Adbrix.AllRegisterLocalPush();
        }
        else
        {
            PlatformService.Adbrix.AllUnregisterLocalPush();
        }
    }

    /// <summary>
    /// 진동 설정 - 리스너 클릭이벤트
    /// </summary>
    public void SetVivrationEnable(int _index)
    {
        if (_index == 0)
        {
            BF_Vibration.SaveOnOff(false);
        }
        else
        {
            // Turning on saves only when vibration is stored as off; turning off always saves.
            if (!BF_Vibration.LoadOnOff())
            {
                BF_Vibration.SaveOnOff(true);
            }
        }
    }

    public void SetDistanceUnit(BF_Enum.eUnitType type)
    {
        BF_Singleton<BF_DataManager>.Instance.distanceUnitType = type;
        BF_Singleton_MonoBehaviour<BF_App>.Instance.SaveDistanceUnitType();
    }

    public void SetLanguage(int _type)
    {
        BF_Singleton_MonoBehaviour<BF_App>.Instance.language = _type;
        // _type must be a valid index into BF_Define.aLanguage; it is applied to BF_App, then to
        // localization, then saved.
        BF_Singleton<BF_Localization>.Instance.SetCurrentLanguage(BF_Define.aLanguage[_type]);
        BF_Singleton_MonoBehaviour<BF_App>.Instance.SaveLanguage(_type);
    }

    public void VelrovoCsUrl()
    {
        // Korean users get the Korean support page, others the global one.
        if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsKorean())
        {
            Application.OpenURL(BF_Define.VELROVO_SUPPORT_URL_KR);
        }
        else
        {
            Application.OpenURL(BF_Define.VELROVO_SUPPORT_URL_GL);
        }
    }

    private void OnClickGoogle()
    {

        BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
        // The Google login only starts from the warning popup's action, after the button sound.
        WarningLogin(GoGoogleLogin);
    }

    private void GoGoogleLogin()
    {
        BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(true);

        // Loading is shown before the login and hidden in its callback on both results; a failed
        // login does nothing else.
        MonoBehaviourSingleton<PlatformService>.Instance.Game.Login(gameRes =>
        {
            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(false);
            if (gameRes)
            {
                // 게스트 계정은 플랫폼 연동시 게스트를 unlink해줘야한다.
                MonoBehaviourSingleton<PlatformService>.Instance.Game.SetGuestUser(false);
                // The server link request is sent only after the guest flag is cleared.
                OnCompletePlatformLogin();
            }
            else
            {
            }
        });
    }


    private void OnClickGameCenter()
    {
        BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
        WarningLogin(GoGameCenterLogin);
    }

    private void GoGameCenterLogin()
    {
        BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(true);

        // Same flow as GoGoogleLogin: loading on, platform login, and on success the guest flag is
        // cleared and the server link requested.
        MonoBehaviourSingleton<PlatformService>.Instance.Game.Login(gameRes =>
        {
            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(false);
            if (gameRes)
            {
                // 게스트 계정은 플랫폼 연동시 게스트를 unlink해줘야한다.
                MonoBehaviourSingleton<PlatformService>.Instance.Game.SetGuestUser(false);
                OnCompletePlatformLogin();
            }
            else
            {
            }
        });
    }

    private void WarningLogin(Action _didAction)
    {
        string text = BF_Singleton<BF_Localization>.Instance.GetText("Option_Login_Warning", eTextCategory.Option);
        // _didAction is passed as the popup's action; the login is not started here.
        BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType2, text, string.Empty, _didAction);
    }

    private void OnCompletePlatformLogin()
    {
        // Sends the platform tag, player id and image URL from the platform login so the server
        // can link them.
        var service = LinkPlatformService.Spawn();
        service.Context.platform = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlatformTag;
        service.Context.platform_id = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlayerId;
        service.Context.pf_img = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlayerImageUrl;
        service.Request(true)
            .OnSuccess(res =>
            {
                OnCompleteLinkPlatform();
            })
            .OnError(res =>
            {
                // Error 1133 carries a level and nickname, formatted into the notice as {0} and
                // {1}; its popup offers CancelLinkPlatform or OnCompleteLinkPlatform. Any other
                // error goes to the default handler.
                if (res.code == 1133)
                {
                    string notice = BF_Singleton<BF_Localization>.Instance.GetText("Option_Login_Warning_Error", eTextCategory.Option);
                    notice = string.Format(notice, res.level, res.nickname);
                    BF_PopupManager.Open2did(ePopupType.ButtonType2, notice, string.Empty, CancelLinkPlatform, OnCompleteLinkPlatform);
                }
                else
                {
                    NetworkService.DefaultErrorHandler(res);
                }
            });
    }

    private void CancelLinkPlatform()
    {
        // Falls back to a guest login with the stored BF_SystemInformation.USER_ID.
        MonoBehaviourSingleton<PlatformService>.Instance.Game.LoginGuest(BF_SystemInformation.USER_ID);
    }

    /// <summary>
    /// 플랫폼 로그인 완료후 실제 서버에서 플랫폼 연동을 완료했을때
    /// </summary>
    private void OnCompleteLinkPlatform()
    {
        string notice = BF_Singleton<BF_Localization>.Instance.GetText("Option_Login_GooglePlay", eTextCategory.Option);
        // isAppRestart is set before the popup opens, and the popup's action is RestartApp.
        BF_Singleton_MonoBehaviour<BF_App>.Instance.isAppRestart = true;
        BF_PopupManager.Open(ePopupType.ButtonType0, notice, string.Empty, BF_Singleton_MonoBehaviour<BF_App>.Instance.RestartApp);
    }

    private void OnClickFacebookPage()
    {
        BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pop_Open);
        Application.OpenURL(BF_Define.VELROVO_FACEBOOK_FAN_PAGE);
    }
}

/*
 * Routes the title screen through account login and on into the lobby. Open picks the path from
 * whether a platform UID is stored: a guest account logs straight into the game server, a platform
 * account re-runs the platform login first, and a device with no UID logs in as a guest. A
 * successful game-server login chains a lobby request, whose response fills the view models and
 * data managers. Next comes a partner-room request, then either an Android restart on first play
 * or the scene change to the lobby. Game-server and new-account errors are dispatched by response
 * code.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Service;

namespace DorteTor
{
    public class CertificationViewController : MonoBehaviour
    {
        [SerializeField]
        private Button _guestButton;

        [SerializeField]
        private Button _googleButton;

        [SerializeField]
        private Button _gameCenterButton;

        [SerializeField]
        private Button _myAccountButton;

        [SerializeField]
        private Button _otherAccountButton;

        private void Awake()
        {
            // Listeners are added once here; Open only changes the buttons' visibility.
            _guestButton.onClick.AddListener(OnClickGuest);
            _googleButton.onClick.AddListener(OnClickGoogle);
            _gameCenterButton.onClick.AddListener(OnClickGameCenter);
            _myAccountButton.onClick.AddListener(OnClickMyAccount);
            _otherAccountButton.onClick.AddListener(OnClickOtherAccount);
        }

        // 버튼 후보
        private void OnClickGuest() {
            // Shows the guest-login notice and hands it GoGuestLogin as its callback.
            BF_Singleton_MonoBehaviour<BF_App>.Instance.PopupGuestLoginInfo(0, GoGuestLogin);
        }

        private void GoGuestLogin() {
            // The device's USER_ID serves as the guest login id, and the game-server login is sent
            // right after.
            MonoBehaviourSingleton<PlatformService>.Instance.Game.LoginGuest(BF_SystemInformation.USER_ID);
            LoginGameServer();
        }

        private void OnClickGoogle()
        {
            // The loading overlay covers the asynchronous platform login; the callback clears it
            // first, whatever the outcome.
            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(true);

            MonoBehaviourSingleton<PlatformService>.Instance.Game.Login((gameRes, gameResStr) => {

                BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(false);
                if (gameRes) {
                    MonoBehaviourSingleton<PlatformService>.Instance.Game.SetGuestUser(false);
                    MonoBehaviourSingleton<PlatformService>.Instance.SetNewUID(BF_SystemInformation.USER_ID);
                    LoginGameServer();
                } else {
                    // After a failed platform login, the stored UID is deleted and Open runs again
                    // to choose the path afresh.
                    MonoBehaviourSingleton<PlatformService>.Instance.DeleteUID();
                    Open();
                }
            });
        }

        private void OnClickGameCenter()
        {
            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(true);

            // Same flow as OnClickGoogle, using the same platform Login call.
            MonoBehaviourSingleton<PlatformService>.Instance.Game.Login((gameRes, gameResStr) =>
            {

                BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(false);
                if (gameRes)
                {
                    MonoBehaviourSingleton<PlatformService>.Instance.Game.SetGuestUser(false);
                    MonoBehaviourSingleton<PlatformService>.Instance.SetNewUID(BF_SystemInformation.USER_ID);
                    LoginGameServer();
                }
                else
                {
                    MonoBehaviourSingleton<PlatformService>.Instance.DeleteUID();
                    Open();
                }
            });
        }

        private void OnClickMyAccount() {
            // Logs into the game server with the current account, without any platform login.
            LoginGameServer();
        }

        private void OnClickOtherAccount() {

            var popup = FlowNavigationHelper.PushPopup<Popup_InputNickName>(ePopupUi.Popup_InputNickName);
            // The nickname from the popup goes into a CheatGameRunService request. On success, the
            // flow goes straight to the lobby request and skips LoginGameServer with its nickname
            // and image handling.
            popup.Open(false, (nickname) => {

                var req = CheatGameRunService.Spawn();
                var ctx = req.Context;

                ctx.nickname = nickname;
                ctx.device = PlatformService.GetDeviceTag();
                ctx.lang = BF_DeviceLocale.GetCountry().ToLower();

                req.Request().OnSuccess((CheatGameRunService.ResponseContext res) => RequestLobby());

            });
        }

        public void Open(bool isDebug= false) {
            // All account buttons are hidden first; the choice below is made from stored state
            // alone.
            _guestButton.gameObject.SetActive(false);
            _googleButton.gameObject.SetActive(false);
            _gameCenterButton.gameObject.SetActive(false);
            _myAccountButton.gameObject.SetActive(false);
            _otherAccountButton.gameObject.SetActive(false);

            if (HasAccount()) {
                // Marks first play as done for an existing account, so GoLobby's Android restart
                // prompt appears only after the no-account path.
                SaveFirstPlay();

                if(MonoBehaviourSingleton<PlatformService>.Instance.Game.IsGuestUser) {                
                    LoginGameServer();
                } else {                
                    // A non-guest account repeats the platform login, which leads back to
                    // LoginGameServer on success.
                    OnClickGoogle();
                }

            } else {
                BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.SetLoading(false);

                // With no stored UID, the overlay is cleared and a guest login is made with the
                // device id.
                GoGuestLogin();
            }
        }

        private bool HasAccount() => !string.IsNullOrEmpty(MonoBehaviourSingleton<PlatformService>.Instance.UID);
        /// <summary>
        /// The game-server id is the device USER_ID, which is also sent as device_id.
        /// </summary>
        private string GetAccount() => BF_SystemInformation.USER_ID;

        private void RequestLobby() {
            var req = LobbyService.Spawn();

            req.Request().OnSuccess(DidOnServerLobby);
        }

        public void LoginGameServer() {
            var req = GameRunService.Spawn();
            var ctx = req.Context;

            ctx.id = GetAccount();
            ctx.device = PlatformService.GetDeviceTag();
            ctx.device_id = BF_SystemInformation.USER_ID;
            ctx.device_name = BF_SystemInformation.DeviceModel;
            ctx.platform = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlatformTag;
            ctx.platform_id = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlayerId;
            // Fills the login request with device, platform and locale data; lang is the device
            // country in lower case.
            ctx.lang = BF_DeviceLocale.GetCountry().ToLower();

            string strImageUrl = string.Empty;
            // Kept in a local so that the success handler sets the same image URL that was sent.
            strImageUrl = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlayerImageUrl;
            ctx.pf_img = strImageUrl;

            // Apk에 저장된 버전 정보
            BF_ProjectInformation ProjectInfo = Resources.Load<BF_ProjectInformation>("ProjectInformation");
            // If the ProjectInformation asset is missing, ver_name and ver_code stay unset and the
            // request is still sent.
            if (ProjectInfo != null) {
                ctx.ver_name = ProjectInfo.GetBundleVersion();
                ctx.ver_code = ProjectInfo.GetVersionCode();
            }

            req.Request().OnSuccess((GameRunService.ResponseContext res) => {

                       BF_Singleton<BF_DataManager>.Instance.playerData.SetUserNickName(res.nickname);

                BF_Singleton_MonoBehaviour<BF_App>.Instance.SetPlayerImage(strImageUrl);
                RequestLobby();

            })
            .OnError((GameRunService.ResponseContext res) => {

                // Codes are compared as raw numbers. 1103 and 1104 show the default error and then
                // quit the game, 1101 creates a new account, 1105 opens the GDPR flow on the title
                // view, and 1091 shows the app-update notice. Any other code gets the default
                // handler.
                if (res.code == 1103) {
                    NetworkService.DefaultErrorHandler(res, BF_Singleton_MonoBehaviour<BF_App>.Instance.GameQuit);
                }

                else if (res.code == 1104) {
                    NetworkService.DefaultErrorHandler(res, BF_Singleton_MonoBehaviour<BF_App>.Instance.GameQuit);
                }

                else if (res.code == 1101) {
                    // Creates the account with the fixed nickname "tempName1"; a nickname prompt
                    // appears only if that creation fails with 1131 or 1132.
                    StartCoroutine(CoNewAccount("tempName1"));
                }

                else if (res.code == 1105) {
                    // This path needs a TitleViewController in the scene, since FindObjectOfType
                    // returns null otherwise.
                    TitleViewController temp = FindObjectOfType<TitleViewController>();
                    temp.OpenGDPR(res.nickname);
                }

                else if (res.code == 1091) {

                    BF_Singleton_MonoBehaviour<BF_App>.Instance.PopupAppUpdateNoti();
                }

                else {
                    NetworkService.DefaultErrorHandler(res);
                }
            });
        }

        private void PopupEditName() {

            // Logs a nickname-creation attempt before the popup opens; CoNewAccount logs the
            // matching success event.
            PlatformService.Facebook.LogEvent(BaseFrame.eFacebookEventType.Player, BaseFrame.eFacebookEventParam.Player_NickName_Create, "Try");

            var popup = FlowNavigationHelper.PushPopup<Popup_InputNickName>(ePopupUi.Popup_InputNickName);
            popup.Open(false, (nickname) => {
                StartCoroutine(CoNewAccount(nickname));
            });
        }

        private IEnumerator CoNewAccount(string inputNickName) {
            // An empty nickname ends the coroutine without a request. There is no yield before the
            // request, so it is sent in the same frame the coroutine starts.
            if (inputNickName.Equals(string.Empty)) {
                yield break;
            }

            var unionService = NewAccountService.Spawn();
            unionService.Context.id = GetAccount();
            unionService.Context.device = PlatformService.GetDeviceTag();

            unionService.Context.device_id = BF_SystemInformation.USER_ID;
            unionService.Context.device_name = BF_SystemInformation.DeviceModel;
            unionService.Context.platform = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlatformTag;
            unionService.Context.platform_id = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlayerId;
            unionService.Context.lang = BF_DeviceLocale.GetCountry().ToLower();

            unionService.Context.pf_img = MonoBehaviourSingleton<PlatformService>.Instance.Game.PlayerImageUrl;
            unionService.Context.nickname = inputNickName;

            unionService.Request().OnSuccess((res) => {
                BF_Singleton_MonoBehaviour<BF_App>.Instance.SetPlayerImage(MonoBehaviourSingleton<PlatformService>.Instance.Game.PlayerImageUrl);

                PlatformService.Facebook.LogEvent(BaseFrame.eFacebookEventType.Player, BaseFrame.eFacebookEventParam.Player_NickName_Create, "Success");

                RequestLobby();
            })
            .OnError((NewAccountService.ResponseContext res) => {

                // Codes 1131 and 1132 show the default error and then reopen the nickname prompt
                // for another try; other codes get only the default handler.
                if (res.code == 1131 || res.code == 1132) {
                    NetworkService.DefaultErrorHandler(res, PopupEditName);
                } else {
                    NetworkService.DefaultErrorHandler(res);
                }
            });
        }

        private void DidOnServerLobby(LobbyService.ResponseContext res) {

            FishTankViewModel fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
            // The owned-fish list is cleared before the new fish are applied, so the lobby
            // response replaces earlier data instead of adding to it. The inventory below follows
            // the same clear-then-update order.
            fishTankViewModel.ClearHaveFishList();
            BF_Singleton_MonoBehaviour<BF_App>.Instance.Parsing_server_time(res.server_time);

            var playerViewModel = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
            playerViewModel.UpdatePlayer(res.player);
            var myProfileViewModel = GameIoc.ViewModel.GetInstance<MyProfileViewModel>();
            int selectedWatchIdx = myProfileViewModel.GetSelectWatchIndex();
            // The watch index comes from the profile view model and is applied again after
            // UpdatePlayer.
            playerViewModel.SetWatchIndex(selectedWatchIdx);

            GameIoc.InventoryViewModel.ClearItem();
            GameIoc.InventoryViewModel.UpdateItems(res.items);
            fishTankViewModel.UpdateHaveFishes(res.fishes);
            fishTankViewModel.UpdateFishTanks(res.aquariums);
            GameIoc.ViewModel.GetInstance<CollectionViewModel>().UpdateFishInfos(res.fish_wr_infos);

            BF_Singleton<BF_DataManager>.Instance.missionData.ClearAllMissionDataInfo();

            // The cheat flag selects mock missions for this one load only; it is reset to false a
            // few lines below, as is isTutorialTest.
            if (BF_Singleton_MonoBehaviour<BF_App>.Instance.CheatUseLocalMissionData) {
                BF_Singleton<BF_DataManager>.Instance.missionData.SetMockUpData();
            } else {
                BF_Singleton<BF_DataManager>.Instance.missionData.UpdateMissions(res.missions);
            }
            BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex = res.tutorial.current_step;
            // A tutorial step of 0 or 1 resets the saved last stage index to 0.
            if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex <= 1) {
                BF_Singleton<BF_DataManager>.Instance.playerData.SaveLastPlayStageListIndex(0);
            }

            BF_Singleton_MonoBehaviour<TutorialManager>.Instance.contentsTutorialList = res.contentstutorial;

            BF_Singleton_MonoBehaviour<BF_App>.Instance.isTutorialTest = false;
            BF_Singleton_MonoBehaviour<BF_App>.Instance.CheatUseLocalMissionData = false;

            GameIoc.ViewModel.GetInstance<ShopViewModel>().DailyPackageList = res.active_ds_prdcts;

            // Once the lobby data is in place, the partner-room request runs, and GoLobby runs on
            // its success.
            RequestPartnerAll();
        }

        private void RequestPartnerAll() {
            GameIoc.PartnerViewModel.RequestPartnerRoom()
                .OnSuccessContinueWith(GoLobby);
        }

        private void GoLobby() {
            //앱 재시작 필요
            if (LoadFirstPlay() && Application.platform == RuntimePlatform.Android)
            {
                SaveFirstPlay();

                // Restart_AOS
                string strMessage = BF_Singleton<BF_Localization>.Instance.GetText("Title_RestartGame", eTextCategory.Title);
                BF_PopupManager.Open(ePopupType.ButtonType0, strMessage, string.Empty, RestartAppForAOS, true);
            }
            else
            {
                //Lobby로 이동
                PlatformService.Facebook.LogAppEventActive();

                // Shows a notice popup through the live-ops plugin, applies the saved push
                // setting, clears cached characters and then changes scene.
                IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("notice_title");

                bool pushOnOff = BF_Singleton_MonoBehaviour<BF_Platform>.Instance.LoadPushOnOff();
                PlatformService.Adbrix.SetEnablePush(pushOnOff);
                MonoBehaviourSingleton<CharacterManager>.Instance.ClearCharacterDict();
                FlowNavigationHelper.ChangeScene(eScene.Lobby);
            }
        }

        private void RestartAppForAOS() {
            // Builds the launch intent for this app's own package and makes it a main-activity
            // intent with NEW_TASK and CLEAR_TASK. It then starts that intent and ends the current
            // process with System.exit(0), so the app comes back up in a new task. Only the
            // Android branch of GoLobby reaches this.
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getBaseContext");
            AndroidJavaObject intent = context.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getLaunchIntentForPackage", context.Call<string>("getPackageName"));
            AndroidJavaObject componentName = intent.Call<AndroidJavaObject>("getComponent");
            AndroidJavaObject mainIntent = intent.CallStatic<AndroidJavaObject>("makeMainActivity", componentName);

            AndroidJavaClass intentObj = new AndroidJavaClass("android.content.Intent");
            mainIntent = mainIntent.Call<AndroidJavaObject>("addFlags", intentObj.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK"));
            mainIntent = mainIntent.Call<AndroidJavaObject>("addFlags", intentObj.GetStatic<int>("FLAG_ACTIVITY_CLEAR_TASK"));
            context.Call("startActivity", mainIntent);
            AndroidJavaClass process = new AndroidJavaClass("java.lang.System");
            process.CallStatic("exit", 0);
        }

        private void SaveFirstPlay()
        {
            // Storing false means first play is over; LoadFirstPlay falls back to true when the
            // key is absent.
            BF_PlayerPrefs.SetBool("KEY_FIRST_PLAY", false);
            BF_PlayerPrefs.Save();
        }

        private bool LoadFirstPlay()
        {
            bool firstPlay = BF_PlayerPrefs.GetBool("KEY_FIRST_PLAY", true);
            return firstPlay;
        }
  
    }
}

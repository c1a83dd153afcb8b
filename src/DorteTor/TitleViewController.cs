/*
 * Runs the title screen's startup chain, in which each step starts the next. The steps are the
 * version label, Korean terms consent, a network check, an optional more-games view, a server
 * status check on the live server, client init, and then data loading and the update check. Client
 * init sends the app's signing certificate fingerprint, Base64 encoded. This view is passed as the
 * ILoadingStepper, so progress drives the slider and FinishLoading moves on to platform login.
 * Server errors open popupUpdateData, whose button quits, opens the store, restarts, or repeats
 * the status check.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using BaseFrame;
using static BaseFrame.PlatformService;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DorteTor
{
    public class TitleViewController : ViewController, BaseFrame.ILoadingStepper
    {
        [SerializeField] private Popup_AgreeInfoObj agreeInfoObj;
        [SerializeField] private Popup_AgreeCompleteInfo completeAgreeInfo;
        [SerializeField] private GameObject TitleInfo;
        [SerializeField] private GameObject agreeContent = null;
        [SerializeField] private Slider loadingBar;
        [SerializeField] private Text _versionLbl;
        [SerializeField] private Text _completeAgreeInfoLbl;
        public Popup_UpdateData popupUpdateData;
        [SerializeField] private Popup_UpdateDataLoadingBar popupUpdateDataLoadingBar;
        [SerializeField] private CertificationViewController _certificationVc;

        [SerializeField] private GameObject gdprPopObj;
        [SerializeField] private Text gdprWithDrawIdText;
        [SerializeField] private GameObject moregameObj;

        /// <summary>
        /// Loaded in Initialize. When it is null, versions come from Application.version and the
        /// version code is 0.
        /// </summary>
        BF_ProjectInformation projectInformation;


        #region ILoadingStepper
        public void StartLoading()
        {
            loadingBar.gameObject.SetActive(true);
        }

        public void SetLoadingStep(float value)
        {
            loadingBar.value = value;
        }

        public void FinishLoading()
        {
            PlatformLogin();
        }
        #endregion


        #region private

        private void Awake() 
        {
            // Both stay hidden until CoTitle or PlatformLogin shows them.
            TitleInfo.SetActive(false);
            _certificationVc.gameObject.SetActive(false);
        }

        
        #endregion

        public void Initialize()
        {
            Input.multiTouchEnabled = false;
            GameIoc.InstallViewModel();

            gameObject.SetActive(true);
            BF_UiManager.Instance.topInfo.SetActive(false);
            popupUpdateData.SetActive(false);
            popupUpdateDataLoadingBar.SetActive(false);

            projectInformation = Resources.Load<BF_ProjectInformation>("ProjectInformation");
            
            if (projectInformation != null)
            {   
                BF_App.Instance.displayVersion = projectInformation.GetDisplayVersion();

                // The label shows the service version when isServiceVersionDisplay is set, and the
                // build version otherwise. Both come from the ProjectInformation resource.
                if (BF_App.Instance.isServiceVersionDisplay)
                    _versionLbl.text = BF_App.Instance.displayVersion;
                else
                    _versionLbl.text = projectInformation.GetDisplayBuildVersion();
            }
            else
            {
                // Without that resource, Application.version serves as both the display version
                // and the label.
                BF_App.Instance.displayVersion = Application.version;
                _versionLbl.text = BF_App.Instance.displayVersion;
            }

            StartCoroutine(CoPrivacyAndTerms());
        }

        private IEnumerator coTryPopMoreGame()
        {
            // The saved "MoreGame" flag decides whether the more-games view appears before the
            // server checks.
            BF_App.Instance.isSecondJoin = BF_PlayerPrefs.GetBool("MoreGame", false);
            
            if( BF_App.Instance.isSecondJoin )
            {
                // Cleared before the wait, so a close from an earlier showing doesn't end the wait
                // below at once.
                BF_App.Instance.isMoreGameClose = false;
                yield return new WaitUntil(() =>
                {
                    var test = true;

                    return MoreManager.Instance.isMoreViewOk() == test;
                });
            
                var parentTrans = GameObject.Find("Canvas (System-Overlay)");
                GameObject moreObj = Instantiate(moregameObj);
                // The view goes under the system overlay canvas. With a zero sizeDelta, its size
                // equals the span of its anchors.
                moreObj.transform.SetParentLocalReset(parentTrans.transform);
                moreObj.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                moreObj.SetActive(true);

                // The chain continues only after isMoreGameClose is set true elsewhere.
                yield return new WaitUntil(() =>
                {
                    var test = true;
                    return BF_App.Instance.isMoreGameClose == test;
                });
            }

            // Only the live server gets the status check, which also sets serverUrl. Other server
            // types go straight to client init.
            if( NetworkService.Instance._eServerType == NetworkService.eServerType.Live )
                CheckServiceStatusService();
            else
                CheckClientInitService();
        }

        private void CheckServiceStatusService()
        {
            // Cleared first, so a retry never keeps a host from an earlier response.
            BF_App.Instance.serverUrl = string.Empty;

            var svc = Service.ServiceStatusService.Spawn();
            svc.Context.lang = BF_DeviceLocale.GetCountry().ToLower();
            svc.Context.device = "a";
            svc.Context.ver_name = projectInformation != null ? projectInformation.GetBundleVersion() : Application.version;
            svc.Context.ver_code = projectInformation != null ? projectInformation.GetVersionCode() : 0;

            svc.Request(true)
			.OnSuccess(res =>
			{
                // Status 0 stores the game server as "host:port"; for example, host h and port
                // 7000 give "h:7000". Any other status calls nothing further.
                if (res.status == 0)
                {
                    BF_App.Instance.serverUrl = string.Format("{0}:{1}", res.gs_host, res.gs_port);
                    CheckClientInitService();
                }
            })
			.OnError(res =>
			{
                // 9999 quits the game and 1091 opens the store for an update. Any other code shows
                // its message, and confirming it closes the popup and repeats the status check.
                if (res.code == 9999)
                {
                    string msg = BF_Localization.Instance.GetProtocolResult(res.code);
                    popupUpdateData.OpenPopup(msg, BF_App.Instance.GameQuit);
                }
                else if (res.code == 1091)
                {
                    string txt = BF_Localization.Instance.GetText("Update_Go_Market", eTextCategory.Update);
                    popupUpdateData.OpenPopup(txt, BF_App.Instance.GoUpdate);
                }
                else
                {
                    // 그 외 에러
                    string msg = BF_Localization.Instance.GetProtocolResult(res.code);
                    popupUpdateData.OpenPopup(msg, () =>
                    {
                        popupUpdateData.SetActive(false);
                        // Confirming calls this method again, which spawns a new service request.
                        CheckServiceStatusService();
                    });
                }
            });
        }

        private void CheckClientInitService()
        {
            var svc = Service.ClientInitService.Spawn();
            svc.Context.device = "a";
            svc.Context.ver_name = projectInformation != null ? projectInformation.GetBundleVersion() : Application.version;
            svc.Context.ver_code = projectInformation != null ? projectInformation.GetVersionCode() : 0;
            // The signing fingerprint, in the form "AB:12:…", is UTF-8 encoded and then sent
            // Base64 encoded as env.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(GetSignatureMD5Hash());
            svc.Context.env = Convert.ToBase64String(plainTextBytes);

            svc.Request(true)
			.OnSuccess(res =>
			{
                // The data version and CDN address from the server are stored on BF_App before
                // title loading starts.
                BF_App.Instance.serverCdnVersionName = res.gd_ver_name;
                BF_App.Instance.serverCdnVersionCode = res.gd_ver_code;
                BF_App.Instance.serverCdnUrl = res.gd_cdn_url;

                StartCoroutine(CoTitle());
            })
			.OnError(res =>
			{
                // Codes 9999 and 1091 act as they do in the status check. Code 500 restarts the
                // app on confirm, and any other code only shows its message, with no confirm
                // action.
                if (res.code == 9999)
                {
                    string msg = BF_Localization.Instance.GetProtocolResult(res.code);
                    popupUpdateData.OpenPopup(msg, BF_App.Instance.GameQuit);
                }
                else if (res.code == 1091)
                {
                    string txt = BF_Localization.Instance.GetText("Update_Go_Market", eTextCategory.Update);
                    popupUpdateData.OpenPopup(txt, BF_App.Instance.GoUpdate);
                }
                else if (res.code == 500)
                {
                    string msg = BF_Localization.Instance.GetProtocolResult(res.code);
                    popupUpdateData.OpenPopup(msg, BF_App.Instance.RestartApp);
                }
                else
                {
                    string msg = BF_Localization.Instance.GetProtocolResult(res.code);
                    popupUpdateData.OpenPopup(msg, null);
                }
            });
        }

        IEnumerator CoPrivacyAndTerms()
        {
            var isAgreed = BF_PlayerPrefs.GetBool(BF_Define.KEY_AGREE, false);

            // Consent is asked only on a Korean setting when it hasn't been saved before. Everyone
            // else skips both consent views.
            if (BF_App.Instance.IsKorean() && !isAgreed)
            {
                // Waits for the consent view's task to finish.
                yield return OpenAgreeInfo2();

                agreeInfoObj.SetActive(false);

                var now = BF_Util.GetNowDateTime(true);
                var title = BF_Localization.Instance.GetText("Title_AppName", eTextCategory.Title);
                var strFormat = BF_Localization.Instance.GetText("Option_Popup_PushSelect_On", eTextCategory.Option);
                // The completion text is formatted with the current time and the app title and
                // shown for one second. The agreement flag is saved, so this branch runs only
                // once.
                var explain = string.Format(strFormat, now, title);

                completeAgreeInfo.gameObject.SetActive(true);
                completeAgreeInfo.Open(null, explain);

                BF_PlayerPrefs.SetBool(BF_Define.KEY_AGREE, true);
                yield return new WaitForSeconds(1F);
                completeAgreeInfo.Hide();
                completeAgreeInfo.gameObject.SetActive(false);
            }
            else
            {
                agreeInfoObj.SetActive(false);
                completeAgreeInfo.gameObject.SetActive(false);
            }

            CheckNetwork();
        }

        void CheckNetwork()
        {
            // Without a connection, the popup's button calls CheckNetwork again, so the chain
            // waits here until a network is found.
            if (BF_Util.CheckConnectNetwork(true) == false)
            {
                BF_UiManager.Instance.SetLoading(false);

                var title = BF_Localization.Instance.GetTextCommon("Common_Notify");
                var msg = BF_Localization.Instance.GetText("ProtocolResult_0", eTextCategory.ProtocolResult);
                BF_UiManager.Instance.popupNetworkConnectError.Open(ePopupType.ButtonType1, msg, title, CheckNetwork, false);
            }
            else
            {
                StartCoroutine( coTryPopMoreGame() );
            }
        }

        IEnumerator CoTitle()
        {
            TitleInfo.SetActive(true);
            loadingBar.gameObject.SetActive(false);

            BF_UiManager.Instance.SetLoading(true);
            
            // After 0.1 seconds, data loading and the update check run side by side.
            yield return new WaitForSeconds(0.1F);

            StartCoroutine(BF_App.Instance.LoadDataAsync(this));
            StartCoroutine(CheckUpdate());
        }

        IEnumerator CheckUpdate()
        {
            #region Update Manager
            // The updater's init runs as its own coroutine; this method only watches its results.
            StartCoroutine(XUpdate.Instance.Init(this, popupUpdateDataLoadingBar));

            // Local-only file access has nothing to download, so loading starts at once.
            if (XUpdate.Instance.Settings.eFileAccess == XUpdate.eUpdateSettings.LocalOnly
                || XUpdate.Instance.Settings.eFileAccess == XUpdate.eUpdateSettings.LocalOnlyForApple)
            {
                StartLoading();
                BF_App.Instance.isStartUpdateData = true;
            }
            else
            {
                // The wait ends once the updater reports a count of zero or more.
                yield return new WaitUntil(() =>
                {
                    return XUpdate.Instance.totalUpdateDataCount > -1;
                });

                // A positive count hides the loading indicator and opens the download popup with
                // isStartUpdateData false. A count of zero starts loading directly.
                if (XUpdate.Instance.totalUpdateDataCount > 0)
                {
                    BF_UiManager.Instance.SetLoading(false);

                    popupUpdateDataLoadingBar.SetActive(true);
                    BF_App.Instance.isStartUpdateData = false;
                    popupUpdateDataLoadingBar.Open(this, null);
                }
                else
                {
                    StartLoading();
                    BF_App.Instance.isStartUpdateData = true;
                }
            }
            #endregion
        }

        /// <summary>
        /// Opens the consent view and returns its task, so CoPrivacyAndTerms can yield on it.
        /// </summary>
        private WaitForTask<int> OpenAgreeInfo2()
        {
            agreeInfoObj.Open();
            return agreeInfoObj.WaitForRun;
        }

        void PlatformLogin()
        {
            // Logs the title-entered event, then shows the title and the certification view with
            // the loading indicator on.
            BaseFrame.PlatformService.Facebook.LogEvent(eFacebookEventType.Title, eFacebookEventParam.Title_Enter, "Success");
            
            TitleInfo.SetActive(true);
            loadingBar.gameObject.SetActive(false);

            BF_UiManager.Instance.SetLoading(true);
            _certificationVc.gameObject.SetActive(true);
            _certificationVc.Open(false);
        }

        public void OpenGDPR(string nickname)
        {
            gdprWithDrawIdText.text = "Your Account : " + nickname;
            gdprPopObj.SetActive(true);
        }

        #region Signature
        private string GetSignatureMD5Hash()
        {
            // Uses Android JNI through the current Unity activity, so it runs only on Android. It
            // reads the package info with the GET_SIGNATURES flag.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass packageManager = new AndroidJavaClass("android.content.pm.PackageManager");
            string packageName = activity.Call<string>("getPackageName");
            int GET_SIGNATURES = packageManager.GetStatic<int>("GET_SIGNATURES");
            AndroidJavaObject packManager = activity.Call<AndroidJavaObject> ("getPackageManager");
            AndroidJavaObject packageInfo = packManager.Call<AndroidJavaObject>("getPackageInfo",packageName,GET_SIGNATURES);
            AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");

            if( signatures != null && signatures.Length > 0 )
            {
                // Only the first signature is hashed.
                byte[] signarray = signatures[0].Call<byte[]>("toByteArray");
                string hash = GetMD5Hash(signarray);
                
                hash = hash.ToUpper();
                StringBuilder sb = new StringBuilder();

                // A colon goes before every even index after zero, which pairs the hex digits:
                // "AB12CD" becomes "AB:12:CD".
                for (int i = 0 ; i < hash.Length ; i++)
                {
                    if (i > 0 && (i % 2) == 0)
                    {
                        sb.Append(':');
                    }
                    sb.Append(hash[i]);
                }

                return sb.ToString();
            }

            return null;
        }

        private string GetMD5Hash(byte[] bytedata)
        {
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                // MD5 gives 16 bytes, each written as two lowercase hex digits, so the result has
                // 32 characters.
                byte[] hashdata = md5.ComputeHash(bytedata);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashdata.Length; i++)
                {
                    sb.Append(hashdata[i].ToString("x2"));
                }

                return sb.ToString();
            }
            catch (Exception e)
            {
                // Any hashing failure is rethrown as a plain Exception that carries the original
                // message.
                throw new Exception("GetMD5Hash() fail,error:" + e.Message);
            }
        }
        #endregion
    }
}

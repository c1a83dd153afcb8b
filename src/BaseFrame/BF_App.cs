using System;
using System.Collections;
using System.Globalization;
using DorteTor;
using DorteTor.Data;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The app's state and entry points: language, server addresses, version, the data load of
    /// the title, quitting and restarting, and the icons drawn from the Resources textures. bInit
    /// turns true once Awake has read the saved settings and set up the ads.
    /// </summary>
    public class BF_App : BF_Singleton_MonoBehaviour<BF_App>
    {
        private const string KEY_LANGUAGE = "Language";
        private const string KEY_DISTANCE_UNIT = "DistanceUnitType";

        [HideInInspector] public bool bInit;

        public bool isServiceVersionDisplay = true;
        public bool isObt;
        public bool isNewFishCatchCamera;
        public bool isTutorialTest;
        public bool CheatUseLocalMissionData;

        [HideInInspector] public int language;
        [HideInInspector] public string displayVersion;
        [HideInInspector] public string serverUrl;
        [HideInInspector] public string serverCdnUrl;
        [HideInInspector] public string serverCdnVersionName;
        [HideInInspector] public int serverCdnVersionCode;

        [HideInInspector] public bool isStartUpdateData;
        [HideInInspector] public bool isSecondJoin;
        [HideInInspector] public bool isMoreGameClose;
        [HideInInspector] public bool isLockBackKey;
        [HideInInspector] public bool isAppRestart;

        [HideInInspector] public string playerImageUrl;

        public BF_ThreadManager threadManager = new BF_ThreadManager();

        private Dictionary<string, float> _globals;

        protected override void Awake()
        {
            base.Awake();
            if (Instance != this)
                return;

            int systemLanguage = Array.IndexOf(BF_Define.aLanguage, Application.systemLanguage);
            language = PlayerPrefs.GetInt(KEY_LANGUAGE, systemLanguage < 0 ? 0 : systemLanguage);
            BF_Singleton<BF_Localization>.Instance.SetCurrentLanguage(BF_Define.aLanguage[language]);

            BF_Singleton<BF_DataManager>.Instance.distanceUnitType =
                (BF_Enum.eUnitType)PlayerPrefs.GetInt(KEY_DISTANCE_UNIT, (int)BF_Enum.eUnitType.cm);
            OP_AdsManager.Instance.Init();

            bInit = true;
        }

        private void Update()
        {
            threadManager.RunQueued();
        }

        /// <summary>
        /// Runs once the patch check allows it (isStartUpdateData): the master data fill the first
        /// half of the stepper's bar (the data manager is set up from them), the object pools the
        /// second; then the stepper finishes.
        /// </summary>
        public IEnumerator LoadDataAsync(ILoadingStepper stepper)
        {
            while (isStartUpdateData == false)
                yield return null;

            yield return StartCoroutine(TableData.Instance.LoadAsync(stepper, 0f, 0.5f));
            BF_Singleton<BF_DataManager>.Instance.Init();

            BF_PoolManager pool = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance;
            pool.Init(stepper, 0.5f, 1f);
            while (pool.bLoaded == false)
                yield return null;

            stepper.SetLoadingStep(1f);
            stepper.FinishLoading();
        }

        public bool IsConnectServer()
        {
            return BF_Util.CheckConnectNetwork(false);
        }

        public bool IsKorean()
        {
            return BF_Define.aLanguage[language] == SystemLanguage.Korean;
        }

        public void SaveLanguage(int type)
        {
            language = type;
            PlayerPrefs.SetInt(KEY_LANGUAGE, type);
            PlayerPrefs.Save();
        }

        public void SaveDistanceUnitType()
        {
            PlayerPrefs.SetInt(KEY_DISTANCE_UNIT, (int)BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The server sends its clock as "yyyy-MM-dd HH:mm:ss"; the app's clock follows it.
        /// </summary>
        public void Parsing_server_time(string serverTime)
        {
            if (string.IsNullOrEmpty(serverTime))
                return;

            BF_Time.SetServerTime(BF_Util.GetDateTimeCheck(serverTime));
        }

        public void GameQuit()
        {
            PlayerPrefs.Save();
            Application.Quit();
        }

        public void GoUpdate()
        {
            Application.OpenURL(BF_Util.GetMarketUrl());
        }

        /// <summary>
        /// Starts over from the title scene; the kept managers stay, the title reloads the data.
        /// </summary>
        public void RestartApp()
        {
            PlayerPrefs.Save();
            isStartUpdateData = false;
            isAppRestart = false;
            FlowNavigationHelper.ChangeScene(eScene.Title);
        }

        public void PopupAppUpdateNoti()
        {
            string text = BF_Singleton<BF_Localization>.Instance.GetText("Update_Go_Market", eTextCategory.Update);
            BF_PopupManager.Open(ePopupType.ButtonType1, text, string.Empty, GoUpdate, true);
        }

        /// <summary>
        /// Warns a guest that the account lives only on this device; type 0 before a guest login,
        /// 1 before a purchase. OK goes on with didOk.
        /// </summary>
        public void PopupGuestLoginInfo(int type, Action didOk)
        {
            string key = type == 0 ? "Popup_GuestLogin_Info" : "Popup_GuestPurchase_Info";
            string text = BF_Singleton<BF_Localization>.Instance.GetText(key, eTextCategory.Popup);
            BF_PopupManager.Open2did(ePopupType.ButtonType2, text, string.Empty, null, didOk);
        }

        public void SetPlayerImage(string url)
        {
            playerImageUrl = url;
        }

        /// <summary>
        /// Opens the device's share sheet for the screen; 0 from the fishing result, 1 from the
        /// fish tank.
        /// </summary>
        public void ActiveShare(int type)
        {
            Debug.Log("BF_App: share " + type);
        }

        /// <summary>
        /// A value of the "Data/Global" table (name → value); a missing name is 0.
        /// </summary>
        public float GetGlobal(BF_Enum.eGlobal key)
        {
            if (_globals == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("Data/Global");
                _globals = asset != null
                    ? JsonConvert.DeserializeObject<Dictionary<string, float>>(asset.text)
                    : new Dictionary<string, float>();
            }

            float value;
            if (_globals.TryGetValue(key.ToString(), out value) == false)
                Debug.LogWarning("BF_App: no global value " + key);
            return value;
        }

        public string GetConsumeItemName(int itemIndex)
        {
            tb_ItemEx item = TableData.Instance.GetItem(itemIndex);
            if (item == null)
                return itemIndex.ToString(CultureInfo.InvariantCulture);
            return item.GetName();
        }

        public Texture2D GetTextureIcon(BF_Enum.eIconType type, int index)
        {
            return Resources.Load<Texture2D>(string.Format("Texture/Icon/{0}/{0}_{1}", type, index));
        }

        public Texture2D GetTextureIconFlag(string country)
        {
            return Resources.Load<Texture2D>(string.Format("Texture/Flag/{0}", country));
        }

        public Texture2D GetTextureStoryCharacterFace(int npcId, int faceId)
        {
            return Resources.Load<Texture2D>(string.Format("Texture/Story/{0}_{1}", npcId, faceId));
        }

        public string GetAtlasSpriteName(BF_Enum.eIconType type, int index)
        {
            return string.Format("{0}_{1}", type, index);
        }
    }
}

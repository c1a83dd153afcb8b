/*
 * Wraps an analytics and push plugin for a Unity component, choosing the iOS or Android setup in
 * Awake with the user id and then starting a session. Pause events end the session and resume
 * events start it again, but only after Awake has finished. Local pushes are first saved in an
 * in-memory list, one entry per push id, with an absolute fire time. They are then scheduled
 * through the platform's API if the platform reports push as active. AllRegisterLocalPush later
 * replays every saved entry that is still in the future, using a recomputed delay.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using IgaworksUnityAOS;


namespace BaseFrame
{
    public class AdbrixWrapper : MonoBehaviour
    {
        /// <summary>
        /// Set at the end of Awake, so pause events that arrive earlier are ignored.
        /// </summary>
        private bool isStart = false;
        const string _appKeyForIos = "YOUR_IOS_APP_KEY";
        const string _hashKeyForIos = "YOUR_IOS_HASH_KEY";

        /// <summary>
        /// Switch for Android only: when false, SetEnablePush forces the service off and
        /// RegisterLocalPush schedules nothing on Android.
        /// </summary>
        bool enablePushForAos = true;

        /// <summary>
        /// SetLocalPushData updates an existing id instead of adding a second entry, so each push
        /// id appears at most once.
        /// </summary>
        List<LocalPushData> localPushDataList = new List<LocalPushData>();


        void Awake()
        {
            // Every platform other than iPhone, including the editor, takes the Android path.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                this.SetIos();
            else
                this.SetAndroid();
            this.StartSession();
            isStart = true;
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (false == isStart)
                return;

            if (pauseStatus)
                this.EndSession();
            else
                this.StartSession();
        }

        void SetAndroid()
        {
            IgaworksUnityPluginAOS.InitPlugin();
            IgaworksUnityPluginAOS.Common.setUserId(BF_SystemInformation.USER_ID);
            IgaworksUnityPluginAOS.LiveOps.initialize();

            IgaworksUnityPluginAOS.LiveOps.setNotificationIconStyle("ic_liveops_01", "ic_liveops_02", "");

            // Localized texts used by the stacking option below for grouped notifications.
            string eventPopupTitle = BF_Localization.Instance.GetText("Push_More_Events", eTextCategory.Push);
            string eventPopupDesc = BF_Localization.Instance.GetText("Push_See_Detail", eTextCategory.Push);
            string eventMsg = BF_Localization.Instance.GetText("Push_All_events", eTextCategory.Push);
            string eventSummary = BF_Localization.Instance.GetText("Push_For_Summary_Text", eTextCategory.Push);

            IgaworksUnityPluginAOS.LiveOps.setStackingNotificationOption(true, false, eventPopupTitle, eventPopupDesc, eventMsg, eventSummary);

            IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
        }

        void SetIos()
        {
            IgaworksCorePluginIOS.IgaworksCoreWithAppKey(_appKeyForIos, _hashKeyForIos);
            IgaworksCorePluginIOS.SetUserId(BF_SystemInformation.USER_ID);
            LiveOpsPluginIOS.LiveOpsInitPush();

            // Popup In game
            LiveOpsPluginIOS.LiveOpsPopupGetPopups();
        }

        public void StartSession()
        {
            IgaworksUnityPluginAOS.Common.startSession();
            IgaworksUnityPluginAOS.LiveOps.resume();
        }

        public void EndSession()
        {
            IgaworksUnityPluginAOS.Common.endSession();
        }


        public void AdbirxNewUserSession(string message)
        {
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(message);
        }

        public void AdbrixRetention(string message)
        {
            IgaworksUnityPluginAOS.Adbrix.retention(message);
        }


        public void SetEnablePush(bool _isActivePush)
        {
            // For example, a request for true while enablePushForAos is false still sends false.
            _isActivePush = enablePushForAos ? _isActivePush : false;

            IgaworksUnityPluginAOS.LiveOps.enableService(_isActivePush);
        }

        //종료되기 직전 등록한다.
        public void RegisterLocalPush(string message, int second, int pushId)
        {

            // The entry is saved before the active-push check, so it is kept even when nothing is
            // scheduled now and AllRegisterLocalPush can replay it later.
            this.SetLocalPushData(message, second, pushId);

            if (false == BF_Platform.Instance.IsActivePush())
                return;

            if (Application.platform == RuntimePlatform.Android)
            {
                if (enablePushForAos)
                    IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(second, message, pushId, false);

            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // iOS takes an absolute time as yyyyMMddHHmmss, built from the same clock as
                // SetLocalPushData, while Android takes the relative seconds.
                var fireDate = BF_Util.GetNowDateTime(true).AddSeconds(second);
                LiveOpsPluginIOS.LiveOpsRegisterLocalPushNotification(pushId, fireDate.ToString("yyyyMMddHHmmss"), message, String.Empty, String.Empty, 0, string.Empty);
            }
        }

        public void UnregisterLocalPush(int _pushId)
        {
            //푸쉬 flag없그 강제 종료한다.
            if (Application.platform == RuntimePlatform.Android)
                IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(_pushId);
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                LiveOpsPluginIOS.LiveOpsCancelLocalPush(_pushId);

        }

        public void AllUnregisterLocalPush()
        {
            // Cancels only these three ids, and the saved entries stay in the list for a later
            // replay.
            UnregisterLocalPush((int)TYPE_LOCAL_PUSH.AP_MAIN);
            UnregisterLocalPush((int)TYPE_LOCAL_PUSH.FORTUNE);
            UnregisterLocalPush((int)TYPE_LOCAL_PUSH.LOCAL_PUSH);
        }


        bool IsContainLocalPushDataKey(int _pushId)
        {
            // True when any saved entry has this id.
            LocalPushData target = this.localPushDataList.Find(x => x.PushId == _pushId);
            if (target == null)
                return false;

            return true;
        }

        void SetLocalPushData(string _msg, int _seconds, int _pushId)
        {
            // For example, now 12:00:00 plus 90 seconds gives a push time of 12:01:30.
            DateTime sendPushTime = BF_Util.GetNowDateTime(true).AddSeconds(_seconds);

            LocalPushData target = this.localPushDataList.Find(x => x.PushId == _pushId);
            if (target != null)
                target.SetData(_msg, sendPushTime, _pushId);
            else
                this.localPushDataList.Add(new LocalPushData(_msg, sendPushTime, _pushId));

        }

        LocalPushData GetLocalPushData(int _pushId)
        {
            // Returns null when no entry has the id.
            LocalPushData target = this.localPushDataList.Find(x => x.PushId == _pushId);

            return target;
        }



        /// <summary>
        /// Replays saved pushes, for example after they were all cancelled. Each entry's id is
        /// already in the list, so RegisterLocalPush updates that entry in place rather than adding
        /// one while the list is enumerated.
        /// </summary>
        public void AllRegisterLocalPush()
        {
            DateTime now = BF_Util.GetNowDateTime(true);

            int pushId = 0;
            int second = 0;

            foreach (LocalPushData data in this.localPushDataList)
            {
                pushId = data.PushId;
                // Entries whose time is at or before now are skipped for good, since they are
                // never rescheduled.
                if (data != null && now < data.PushTime)
                {
                    // The cast drops fractions: 44.7 seconds left becomes 44, so the stored time
                    // can move up to one second earlier.
                    second = (int)(data.PushTime - now).TotalSeconds;
                    this.RegisterLocalPush(data.Message, second, pushId);
                }
            }



        }

    }

    /// <summary>
    /// Mutable record of one local push; SetData overwrites all three fields, including the id.
    /// </summary>
    public class LocalPushData
    {
        public string Message;
        public DateTime PushTime;
        public int PushId;

        public LocalPushData(string _msg, DateTime _pushTime, int _pushId)
        {
            this.Message = _msg;
            this.PushTime = _pushTime;
            this.PushId = _pushId;
        }

        public void SetData(string _msg, DateTime _pushTime, int _pushId)
        {
            this.Message = _msg;
            this.PushTime = _pushTime;
            this.PushId = _pushId;
        }
    }
}

/*
 * Wraps a Google Mobile Ads rewarded video as a singleton. Init sets the ad IDs, sets up the SDK
 * once, hooks the ad events and requests the first ad. Show stores the reward and failure
 * callbacks and starts a coroutine that polls until an ad is loaded and shows it, or reports
 * failure if loading failed. The event handlers only set flags and request the next ad, and Update
 * turns a close that followed a reward into the reward callback. Each Show replaces the previous
 * callbacks.
 */
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

namespace BaseFrame
{
    public class OP_AdsManager : MonoBehaviourSingleton<OP_AdsManager>
    {
        #region AdMob
        bool isTestMode = false;
        string testDeviceIdForAdmob;
        string adMob_AppId = "unused";
        string adMob_RewardId = "unused";
        #endregion

        #region Public Value

        #endregion

        #region Private Value
        System.Action didReward = null;
        System.Action didShowFail = null;

        #endregion

        #region Init
        bool isInit = false;
        public void Init()
        {
            // These fields are set on every call, before the guard, and InitGoogleAdmob reads the
            // app ID, so they must come first.
            isTestMode = false;
            testDeviceIdForAdmob = "TEST_DEVICE_ID_PLACEHOLDER";
            adMob_AppId = BF_Define.AOS_AD_APP_ID;
            adMob_RewardId = BF_Define.AOS_AD_REWARD_ID;

            // SDK setup and the event subscriptions run only on the first call, so handlers are
            // never attached twice.
            if (isInit)
                return;

            InitGoogleAdmob();

            isInit = true;
        }

        public void Show(System.Action _didReward = null, System.Action _didShowFail = null, bool _enable = true)
        {
            didReward = _didReward;
            didShowFail = _didShowFail;

            // _enable defaults to true here, so a plain Show call asks for a load unless an ad is
            // already loaded.
            ShowGoogleAdmob(_enable);
        }

        private void ResultReward()
        {
            didReward.CallSafe();
        }

        private void ResultShowSkip()
        {
        }

        private void ResultShowFail()
        {
            didShowFail.CallSafe();
        }

        #endregion

        #region GoogleAdMob
        public bool IsAdmobRewardLoad { get { return isAdmobRewardLoad; } }
        private void InitGoogleAdmob()
        {
            MobileAds.Initialize(adMob_AppId);

            isAdmobRewardLoad = false;

            rewardBasedVideoAd = RewardBasedVideoAd.Instance;

            rewardBasedVideoAd.OnAdLoaded += HandleOnAdLoaded;
            rewardBasedVideoAd.OnAdRewarded += HandleOnAdRewarded;
            rewardBasedVideoAd.OnAdClosed += HandleOnAdClosed;
            rewardBasedVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;

            RequestGoogleAdmob();
        }

        public bool IsRoadAdmob()
        {
            return rewardBasedVideoAd.IsLoaded();
        }

        bool isAdmobRewardLoad = false;
        RewardBasedVideoAd rewardBasedVideoAd;
        public void RequestGoogleAdmob()
        {
            string adUnitId = string.Empty;

            // An ad that is already loaded is kept: the flag is synced and no new load starts.
            if (rewardBasedVideoAd != null && rewardBasedVideoAd.IsLoaded())
            {
                isAdmobRewardLoad = true;
                return;
            }

            adUnitId = adMob_RewardId;
            if (isTestMode)
            {
                AdRequest request = new AdRequest.Builder().AddTestDevice(testDeviceIdForAdmob).Build();
                rewardBasedVideoAd.LoadAd(request, adUnitId);
            }
            else
            {
                AdRequest request = new AdRequest.Builder().Build();
                rewardBasedVideoAd.LoadAd(request, adUnitId);
            }
        }
        #endregion
        private void Update()
        {
            // Reward delivery waits for the close event, and happens only if the rewarded event
            // came first; a close without a reward just clears the flag and calls neither
            // callback.
            if (isAdmobClosed)
            {
                if (isAdmobRewarded)
                {
                    ResultReward();
                    isAdmobRewarded = false;
                }

                isAdmobClosed = false;
            }
        }

        #region GoogleAdmobEvent
        bool isAdmobRewarded = false;
        public void HandleOnAdRewarded(object sender, Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;

            isAdmobRewardLoad = false;

            isAdmobRewarded = true;
        }

        public void HandleOnAdLoaded(object sender, System.EventArgs arg)
        {
            isAdmobRewardLoad = true;
        }

        bool isAdmobClosed = false;
        public void HandleOnAdClosed(object sender, System.EventArgs arg)
        {
            isAdmobRewardLoad = false;
            // The next ad is requested at once so one can be ready for the following Show.
            RequestGoogleAdmob();
            isAdmobClosed = true;
        }

        bool isAdmobLoadFailed = false;
        public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs arg)
        {
            isAdmobRewardLoad = false;
            // The flag lets the waiting show coroutine stop and report failure; a new load is also
            // started right away.
            isAdmobLoadFailed = true;
            RequestGoogleAdmob();
        }
        #endregion

        #region ShowGoogleAdmob
        public void ShowGoogleAdmob(bool _enable = false)
        {
            isAdmobLoadFailed = false;
            if (_enable)
                RequestGoogleAdmob();
            StartCoroutine(ShowGoogleAdmobRewardFull());
        }

        private IEnumerator ShowGoogleAdmobRewardFull()
        {
            // There is no timeout: the loop waits 0.5 seconds per pass until the flag or the SDK
            // reports a loaded ad, or a load fails.
            while (true)
            {
                if (isAdmobRewardLoad || rewardBasedVideoAd.IsLoaded())
                {
                    break;
                }
                if (isAdmobLoadFailed)
                {
                    ResultShowFail();
                    yield break;
                }
                yield return new WaitForSeconds(0.5f);
            }

            // The flag alone can end the wait, so the SDK is asked again before showing; if it has
            // nothing loaded, the failure callback runs instead.
            if (rewardBasedVideoAd.IsLoaded())
            {
                rewardBasedVideoAd.Show();
            }
            else
            {
                ResultShowFail();
            }
        }
        #endregion
    }
}

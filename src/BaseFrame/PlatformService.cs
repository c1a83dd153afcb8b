using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The platform services: the game account (platform sign-in or a guest kept under the
    /// device's id), store products, analytics (Facebook) and local pushes (Adbrix). No platform
    /// sign-in or store can be reached here: a sign-in signs in the device's local stand-in
    /// account, and the store lists the game's products but takes no payment.
    /// </summary>
    public class PlatformService : MonoBehaviourSingleton<PlatformService>
    {
        private const string KEY_UID = "KEY_UID";
        private const string KEY_GUEST_USER = "KEY_GUEST_USER";
        private const string LOCAL_ACCOUNT = "local-";

        public static class Facebook
        {
            public static string PlayerId
            {
                get { return string.Empty; }
            }

            public static string PlayerName
            {
                get { return string.Empty; }
            }

            public static void LogAppEventActive()
            {
                Debug.Log("Facebook: app activated");
            }

            public static void LogEvent(eFacebookEventType type, eFacebookEventParam param, object value)
            {
                LogEvent(type, param.ToString(), value);
            }

            public static void LogEvent(eFacebookEventType type, string param, object value)
            {
                Debug.Log(string.Format("Facebook: {0} {1} {2}", type, param, value));
            }
        }

        public class GameAccount
        {
            private string _signedInId;

            public bool IsGuestUser
            {
                get { return BF_PlayerPrefs.GetBool(KEY_GUEST_USER, true); }
            }

            public string PlatformTag
            {
                get { return IsGuestUser ? "guest" : "google"; }
            }

            /// <summary>
            /// The guest's id, else the signed-in platform account's.
            /// </summary>
            public string PlayerId
            {
                get { return IsGuestUser ? PlayerPrefs.GetString(KEY_UID, string.Empty) : _signedInId; }
            }

            public string PlayerImageUrl
            {
                get { return string.Empty; }
            }

            public void LoginGuest(string userId)
            {
                PlayerPrefs.SetString(KEY_UID, userId);
                SetGuestUser(true);
            }

            public void SetGuestUser(bool isGuest)
            {
                BF_PlayerPrefs.SetBool(KEY_GUEST_USER, isGuest);
                BF_PlayerPrefs.Save();
            }

            public void Login(Action<bool> callback)
            {
                Login((result, message) => callback(result));
            }

            /// <summary>
            /// Platform sign-in; no platform answers here, so the device's local stand-in account
            /// signs in.
            /// </summary>
            public void Login(Action<bool, string> callback)
            {
                _signedInId = LOCAL_ACCOUNT + SystemInfo.deviceUniqueIdentifier;
                callback(true, string.Empty);
            }

            public void ShowAchievementsUi()
            {
                Debug.Log("PlatformService: achievements of " + PlayerId);
            }
        }

        public class Product
        {
            public string Id;
            public string LocalizedPrice;
        }

        public class Store
        {
            /// <summary>
            /// The store's catalogue: the game's products that have a store id ("0" means none),
            /// priced at their cost count.
            /// </summary>
            public List<Product> Products
            {
                get
                {
                    return DorteTor.Data.tb_ProductList.Objects
                        .Where(x => !string.IsNullOrEmpty(x.InappId) && !x.InappId.Equals("0"))
                        .Select(x => new Product { Id = x.InappId, LocalizedPrice = x.CostCount.ToString() })
                        .ToList();
                }
            }

            /// <summary>
            /// Store billing; no store answers here, so the purchase is never paid and onFail runs.
            /// onPurchased would get the receipt.
            /// </summary>
            public void Purchase(string productId, Action<string> onPurchased, Action onFail)
            {
                Debug.Log("PlatformService: purchase of " + productId + " not paid");
                onFail.CallSafe();
            }
        }

        public GameAccount Game = new GameAccount();

        public Store Iap = new Store();

        public static AdbrixWrapper Adbrix
        {
            get
            {
                AdbrixWrapper adbrix = Instance.GetComponent<AdbrixWrapper>();
                return adbrix != null ? adbrix : Instance.gameObject.AddComponent<AdbrixWrapper>();
            }
        }

        public string UID
        {
            get { return PlayerPrefs.GetString(KEY_UID, string.Empty); }
        }

        public void SetNewUID(string uid)
        {
            PlayerPrefs.SetString(KEY_UID, uid);
            PlayerPrefs.Save();
        }

        public void DeleteUID()
        {
            PlayerPrefs.DeleteKey(KEY_UID);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The device kind the server expects: "a" Android, "i" iOS.
        /// </summary>
        public static string GetDeviceTag()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? "i" : "a";
        }
    }
}

using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace BaseFrame
{
    public static class BF_Util
    {
        private const string MARKET_URL = "market://details?id=";

        public static bool CheckConnectNetwork(bool _)
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>
        /// False when the text holds a lone Hangul letter (a jamo, not a whole syllable).
        /// </summary>
        public static bool CheckHangul(string text)
        {
            foreach (char c in text)
            {
                if ((c >= '\u3131' && c <= '\u318E') || (c >= '\u1100' && c <= '\u11FF'))
                    return false;
            }
            return true;
        }

        public static bool ExistSpecialChar(string text)
        {
            foreach (char c in text)
            {
                if (char.IsLetterOrDigit(c) == false)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A length in centimeters in the given unit.
        /// </summary>
        public static float ConvertUnit(float centimeter, BF_Enum.eUnitType unitType)
        {
            switch (unitType)
            {
                case BF_Enum.eUnitType.m:
                case BF_Enum.eUnitType.meter:
                    return centimeter / 100f;
                case BF_Enum.eUnitType.ft:
                    return centimeter / 30.48f;
                case BF_Enum.eUnitType.yd:
                    return centimeter / 91.44f;
                default:
                    return centimeter;
            }
        }

        /// <summary>
        /// A fish's length (centimeters) in the player's distance unit.
        /// </summary>
        public static float ConvertUnitFishSize(float centimeter)
        {
            return ConvertUnit(centimeter, BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
        }

        /// <summary>
        /// The first object named name under (and including) parent; includeInactive false skips
        /// inactive ones.
        /// </summary>
        public static GameObject FindObject(GameObject parent, string name, bool includeInactive = true)
        {
            foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
            {
                if (child.name == name)
                    return child.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A date the server sends ("yyyy-MM-dd HH:mm:ss" or any invariant form); an empty or
        /// unreadable one is DateTime.MinValue.
        /// </summary>
        public static DateTime GetDateTimeCheck(string text)
        {
            DateTime value;
            if (string.IsNullOrEmpty(text) == false
                && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Now on the game's clock; isLocal gives the device's own clock.
        /// </summary>
        public static DateTime GetNowDateTime(bool isLocal = false)
        {
            return isLocal ? DateTime.Now : BF_Time.GetNowDateTime();
        }

        public static string GetMarketUrl()
        {
            return MARKET_URL + Application.identifier;
        }

        public static string GetThousandCommaText(int value)
        {
            return value.GetThousandCommaText();
        }

        public static float RandomRange(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        public static int RandomRange(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        public static IEnumerator WaitForRealSeconds(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end)
                yield return null;
        }
    }
}

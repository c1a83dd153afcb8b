/*
 * Derives the device's country code from the current culture name, with a language-based fallback.
 */
using System.Globalization;

namespace BaseFrame
{
    public static class BF_DeviceLocale
    {
        /// <summary>
        /// The device's country code (e.g. "KR").
        /// </summary>
        public static string GetCountry()
        {
            string name = CultureInfo.CurrentCulture.Name;
            int dash = name.LastIndexOf('-');
            // "ko-KR" gives "KR", and the last dash counts, so "zh-Hans-CN" gives "CN". A name
            // with no dash, such as "ko" or the invariant culture's empty name, falls back to KR
            // for a Korean system language and to US otherwise.
            if (dash >= 0)
                return name.Substring(dash + 1);
            return UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Korean ? "KR" : "US";
        }
    }
}

/*
 * Wraps Unity's PlayerPrefs so that flags are stored as ints; BF_LocalSaveManager and BF_Platform
 * go through it.
 */
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// PlayerPrefs with booleans (kept as 1/0).
    /// </summary>
    public static class BF_PlayerPrefs
    {
        public static bool GetBool(string key, bool defaultValue)
        {
            // Any nonzero stored int reads as true; a missing key returns the default.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}

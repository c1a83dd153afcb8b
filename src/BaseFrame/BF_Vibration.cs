using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The phone's vibration at the fishing moments, each with its own length; off when the
    /// player's switch (PlayerPrefs) is off.
    /// </summary>
    public static class BF_Vibration
    {
        private const string KEY_VIBRATION = "Vibration";

        public static bool LoadOnOff()
        {
            return BF_PlayerPrefs.GetBool(KEY_VIBRATION, true);
        }

        public static void SaveOnOff(bool isOn)
        {
            BF_PlayerPrefs.SetBool(KEY_VIBRATION, isOn);
            BF_PlayerPrefs.Save();
        }

        public static void Biting() { Vibrate(200); }
        public static void BitePredator() { Vibrate(500); }
        public static void Struggle() { Vibrate(100); }
        public static void DamageTensionLine() { Vibrate(150); }
        public static void Success() { Vibrate(300); }
        public static void Fail() { Vibrate(400); }

        /// <summary>
        /// A good or perfect brake gives a short pulse, a miss a long one.
        /// </summary>
        public static void RunAway_Brake(eBrakeResult result)
        {
            Vibrate(result == eBrakeResult.Miss ? 400 : 100);
        }

        private static void Vibrate(long milliseconds)
        {
            if (LoadOnOff() == false)
                return;

            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                if (activity == null)
                    return;

                AndroidJavaObject vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator");
                if (vibrator != null)
                    vibrator.Call("vibrate", milliseconds);
            }
        }
    }
}

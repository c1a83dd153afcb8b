namespace BaseFrame
{
    /// <summary>
    /// The push notification switch, kept in PlayerPrefs (on by default).
    /// </summary>
    public class BF_Platform : BF_Singleton_MonoBehaviour<BF_Platform>
    {
        private const string KEY_PUSH = "KEY_PUSH_ON_OFF";

        public bool LoadPushOnOff()
        {
            return BF_PlayerPrefs.GetBool(KEY_PUSH, true);
        }

        public void SavePushOnOff(bool isOn)
        {
            BF_PlayerPrefs.SetBool(KEY_PUSH, isOn);
            BF_PlayerPrefs.Save();
        }

        public bool IsActivePush()
        {
            return LoadPushOnOff();
        }
    }
}

namespace BaseFrame
{
    /// <summary>
    /// Flags kept on the device (e.g. a daily mission group's completion popup shown).
    /// </summary>
    public class BF_LocalSaveManager : BF_Singleton<BF_LocalSaveManager>
    {
        public bool ValueBool(string key)
        {
            return BF_PlayerPrefs.GetBool(key, false);
        }

        public void SaveValueBool(string key, bool value)
        {
            BF_PlayerPrefs.SetBool(key, value);
            BF_PlayerPrefs.Save();
        }
    }
}

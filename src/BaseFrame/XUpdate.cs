using System.Collections;
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// Patch data update. Settings (Resources "XUpdateSettings") say where data files come from;
    /// with LocalOnly the data shipped in the app are used and nothing is downloaded.
    /// totalUpdateDataCount is -1 until Init has counted the files to download.
    /// </summary>
    public class XUpdate : BF_Singleton<XUpdate>
    {
        public enum eUpdateSettings
        {
            LocalOnly,
            LocalOnlyForApple,
            Remote,
        }

        public class UpdateSettings
        {
            public eUpdateSettings eFileAccess = eUpdateSettings.LocalOnly;
        }

        public UpdateSettings Settings = new UpdateSettings();

        public int totalUpdateDataCount = -1;

        public IEnumerator Init(ILoadingStepper loadingStepper, IXUpdateProgress progress)
        {
            totalUpdateDataCount = -1;

            TextAsset asset = Resources.Load<TextAsset>("XUpdateSettings");
            if (asset != null)
                Newtonsoft.Json.JsonConvert.PopulateObject(asset.text, Settings);

            yield return null;

            // Only the shipped data are served here: there is never a file to download.
            totalUpdateDataCount = 0;
        }
    }
}

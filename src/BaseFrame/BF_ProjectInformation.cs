using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The build's version, read from Resources "ProjectInformation".
    /// </summary>
    public class BF_ProjectInformation : ScriptableObject
    {
        [SerializeField] private string bundleVersion;
        [SerializeField] private int versionCode;
        [SerializeField] private int buildNumber;

        public string GetBundleVersion()
        {
            return bundleVersion;
        }

        public int GetVersionCode()
        {
            return versionCode;
        }

        /// <summary>
        /// The version shown to players, e.g. "v1.0.3".
        /// </summary>
        public string GetDisplayVersion()
        {
            return "v" + bundleVersion;
        }

        /// <summary>
        /// The version with its code and build, e.g. "v1.0.3 (103.7)".
        /// </summary>
        public string GetDisplayBuildVersion()
        {
            return string.Format("v{0} ({1}.{2})", bundleVersion, versionCode, buildNumber);
        }
    }
}

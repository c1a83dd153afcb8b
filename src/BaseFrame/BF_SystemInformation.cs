/*
 * Static read-only wrappers over Unity's SystemInfo; USER_ID is the device's unique identifier.
 */
using UnityEngine;

namespace BaseFrame
{
    public static class BF_SystemInformation
    {
        public static string USER_ID
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public static string DeviceModel
        {
            get { return SystemInfo.deviceModel; }
        }
    }
}

// Stand-in for the Igaworks analytics and LiveOps push SDK for Android (IgaworksUnityAOS). There is no
// analytics or push service here: session, event and push calls are accepted and have no effect; a LiveOps
// popup asked for is only logged.
namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public static void InitPlugin() { }

        public static class Common
        {
            public static void setUserId(string userId) { }
            public static void startSession() { }
            public static void endSession() { }
        }

        public static class Adbrix
        {
            public static void firstTimeExperience(string activityName) { }
            public static void retention(string activityName) { }
        }

        public static class LiveOps
        {
            public static void initialize() { }
            public static void resume() { }
            public static void setNotificationIconStyle(string smallIcon, string largeIcon, string color) { }
            public static void setStackingNotificationOption(bool useStacking, bool useTitleForStacking, string contentTitle, string contentText, string bigContentTitle, string bigContentSummaryText) { }
            public static void requestPopupResource() { }
            public static void showPopUp(string spaceKey) { UnityEngine.Debug.Log("LiveOps: popup " + spaceKey + " (no LiveOps service here)"); }
            public static void enableService(bool enable) { }
            public static void setNormalClientPushEvent(int deliveryTime, string bodyText, int eventId, bool alwaysIsShown) { }
            public static void cancelClientPushEvent(int eventId) { }
        }
    }
}

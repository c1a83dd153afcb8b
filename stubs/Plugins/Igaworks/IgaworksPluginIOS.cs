// Stand-in for the Igaworks core and LiveOps SDK for iOS (global namespace). The game calls it only on an
// iPhone; here the calls are accepted and have no effect.
public static class IgaworksCorePluginIOS
{
    public static void IgaworksCoreWithAppKey(string appKey, string hashKey) { }
    public static void SetUserId(string userId) { }
}

public static class LiveOpsPluginIOS
{
    public static void LiveOpsInitPush() { }
    public static void LiveOpsPopupGetPopups() { }
    public static void LiveOpsRegisterLocalPushNotification(int localPushId, string date, string body, string button, string soundName, int badgeNumber, string customPayload) { }
    public static void LiveOpsCancelLocalPush(int localPushId) { }
}

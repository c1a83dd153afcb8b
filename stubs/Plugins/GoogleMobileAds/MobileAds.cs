// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): start-up of the SDK.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }
}

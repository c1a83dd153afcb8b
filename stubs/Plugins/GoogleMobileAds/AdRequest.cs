// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): an ad request and its builder. There is no
// ad server here, so a request carries nothing (a test device changes nothing).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;

            public AdRequest Build() => new AdRequest();
        }
    }
}

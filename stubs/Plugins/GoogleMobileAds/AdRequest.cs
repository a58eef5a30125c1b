// Stand-in for the Google Mobile Ads request types (AdRequest with its Builder, AdSize, AdPosition):
// an ad service, not rebuilt; nothing is fetched, so a request carries nothing the answer depends on.

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
        private AdSize() { }
    }

    public enum AdPosition { Top }
}

/*
 * Lists native ad types; CustomTemplate is the only member, with value zero.
 */
namespace GoogleMobileAds.Api
{
    // The native ad type.
    public enum NativeAdType
    {
        CustomTemplate,
    }

}  // namespace GoogleMobileAds.Api

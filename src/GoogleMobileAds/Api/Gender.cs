/*
 * Gender values for an AdRequest; Unknown comes first, so it is the default value.
 */
namespace GoogleMobileAds.Api
{
    // Gender for use in AdRequest.
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

}  // namespace GoogleMobileAds.Api

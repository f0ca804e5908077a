/*
 * Declares platform calls that initialise with an app id and set the app's volume, mute state and
 * iOS background pause.
 */
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {

        void Initialize(string appId);
        void SetApplicationVolume(float volume);
        void SetApplicationMuted(bool muted);
        void SetiOSAppPauseOnBackground(bool pause);
    }
}

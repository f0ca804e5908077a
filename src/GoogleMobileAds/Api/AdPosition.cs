namespace GoogleMobileAds.Api
{
    // Corresponds to the web view's screen locations.
    public enum AdPosition
    {
        // Positions the ad view at the top of the screen.
        Top = 0,

        // Positions the ad view at the bottom of the screen.
        Bottom,

        // Positions the ad view in the top-left of the screen.
        TopLeft,

        // Positions the ad view in the top-right of the screen.
        TopRight,

        // Positions the ad view in the bottom-left of the screen.
        BottomLeft,

        // Positions the ad view in the bottom-right of the screen.
        BottomRight,

        // Positions the ad view in the horizontal and vertical center of the
        // screen.
        Center,
    }

}  // namespace GoogleMobileAds.Api

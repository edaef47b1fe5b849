namespace GoogleMobileAds.Api
{
    // Indicates an ad's position on the screen.

    public enum AdPosition
    {

        // Indicates that the ad will be displayed at the top of the screen.
        Top,

        /// Indicates that the ad will be displayed at the bottom of the screen.
        Bottom,

        /// Indicates that the ad will be displayed at the upper-left of the screen.
        TopLeft,

        /// Indicates that the ad will be displayed at the upper-right of the screen.
        TopRight,

        /// Indicates that the ad will be displayed at the lower-left of the screen.
        BottomLeft,

        /// Indicates that the ad will be displayed at the lower-right of the screen.
        BottomRight,

        /// Indicates that the ad will be displayed in the center of the screen.
        Center,
    };
}
